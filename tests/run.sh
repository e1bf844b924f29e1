#!/usr/bin/env bash
# Builds everything and runs the tests under Mono; ends with "N passed, N failed".
set -u
cd "$(dirname "$0")/.."
dotnet build PlotManager.sln -c Release -nologo -v q -clp:ErrorsOnly || exit 1
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
export MONO_ENV_OPTIONS=--debug
# The plug-in builds Windows paths; Mono maps their backslashes.
export MONO_IOMAP=all
xvfb-run -a -s "-screen 0 1280x1024x24" mono "$runner" tests/bin/Release/net48/PlotManager.Tests.dll -noappdomain -xml result.xml
code=$?
python3 - <<'PY'
import xml.etree.ElementTree as ET
a = ET.parse('result.xml').getroot().find('assembly')
print(f"{a.get('passed')} passed, {int(a.get('failed')) + int(a.get('errors', 0))} failed, {a.get('skipped')} skipped")
PY
exit $code
