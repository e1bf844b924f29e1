// Stand-in for the host program's torneTec.ModelDesk.ParameterSetSupportInterfaces.Interfaces (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace torneTec.ModelDesk.ParameterSetSupportInterfaces.Interfaces
{
  public interface IParameterSetSupport
  {
    void Activate(string itemName, string empty);
    void AddFile(string arg0, string relativeFileName, torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ScopeType scope, torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ExperimentContentType contentType, int flags);
    void AddSubLink(string nodePath, string arg1, string relativFileName);
    IStrings GetAvailableObjects(string arg0, torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ScopeType scope, torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ExperimentContentType contentType, int visible, object arg4);
    string GetStoragePath(string arg0, torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ScopeType scope, string extension);
    void RemoveFile(string arg0, string relativeFilePath, torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ScopeType sCOPE_TypeExperiment, bool arg3);
    void RemoveLink(string nodeName, string arg1);
    void RemoveSubLink(string nodePath, string arg1, string linkNameWithExtension);
    int SetLink(string nodeName, string arg1, string fileName);
  }
}
