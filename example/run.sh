#!/usr/bin/env bash
# Builds everything and starts the example host on a copy of the example project (or on the folder given).
set -eu
cd "$(dirname "$0")/.."
dotnet build PlotManager.sln -nologo -v q -clp:ErrorsOnly
project=${1:-}
if [ -z "$project" ]; then
  project=$(mktemp -d)/Project
  cp -r example/Project "$project"
fi
# The plug-in builds Windows paths; Mono maps their backslashes.
export MONO_IOMAP=all
if [ -n "${DISPLAY:-}" ]; then
  exec mono example/bin/Debug/net48/example.exe "$project"
fi
exec xvfb-run -a -s "-screen 0 1280x1024x24" mono example/bin/Debug/net48/example.exe "$project"
