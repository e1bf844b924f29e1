// Stand-in for the host program's torneTec.ModelDesk.BaseLibraries.AbstractionProvider.Factories (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace torneTec.ModelDesk.BaseLibraries.AbstractionProvider.Factories
{
  public class ApplicationWrapperHolder : torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.IApplicationWrapperHolder
  {
    public torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.IApplicationWrapper Instance { get; set; }
  }

  public class FileInfoWrapperFactory : torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.IFileInfoWrapperFactory
  {
    public torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.IFileInfoWrapper Create(string xmlFileName) { throw new System.NotImplementedException(); }
  }

  public class XmlWriterWrapperFactory : torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.IXmlWriterWrapperFactory
  {
    public torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.IXmlWriterWrapper Create(string filePathWithName, System.Xml.XmlWriterSettings xmlSettings) { throw new System.NotImplementedException(); }
  }

  public class BaseDialogViewerFactory : torneTec.ModelDesk.DialogsInterfaces.IBaseDialogViewerFactory
  {
    public torneTec.ModelDesk.DialogsInterfaces.IBaseDialogViewer Create() { throw new System.NotImplementedException(); }
  }
}
