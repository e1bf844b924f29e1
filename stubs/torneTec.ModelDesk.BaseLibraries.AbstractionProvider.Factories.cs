// Stand-in for the host program's abstraction providers (torneTec.ModelDesk.BaseLibraries.AbstractionProvider.Factories):
// the application, file-info, XML-writer and dialog-viewer wrappers.
using System.IO;
using System.Xml;
using torneTec.ModelDesk.DialogsInterfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;

namespace torneTec.ModelDesk.BaseLibraries.AbstractionProvider.Factories
{
  public class ApplicationWrapperHolder : IApplicationWrapperHolder
  {
    public IApplicationWrapper Instance { get; } = new ApplicationWrapper();
  }

  /// <summary>The host application: its version.</summary>
  internal class ApplicationWrapper : IApplicationWrapper
  {
    public string Version { get { return "5.3"; } }
  }

  public class FileInfoWrapperFactory : IFileInfoWrapperFactory
  {
    public IFileInfoWrapper Create(string fileName) { return new FileInfoWrapper(fileName); }
  }

  internal class FileInfoWrapper : IFileInfoWrapper
  {
    private readonly FileInfo info;
    public FileInfoWrapper(string fileName) { info = new FileInfo(fileName); }
    public void CreateDirectory() { info.Directory.Create(); }
    public bool DirectoryExists { get { return info.Directory.Exists; } }
    public bool Exists { get { return info.Exists; } }
    public string Name { get { return info.Name; } }
  }

  public class XmlWriterWrapperFactory : IXmlWriterWrapperFactory
  {
    public IXmlWriterWrapper Create(string filePathWithName, XmlWriterSettings xmlSettings)
    {
      return new XmlWriterWrapper(XmlWriter.Create(filePathWithName, xmlSettings));
    }
  }

  internal class XmlWriterWrapper : IXmlWriterWrapper
  {
    private readonly XmlWriter writer;
    public XmlWriterWrapper(XmlWriter writer) { this.writer = writer; }
    public void Close() { writer.Close(); }
    public void WriteEndElement() { writer.WriteEndElement(); }
    public void WriteStartElement(string localName) { writer.WriteStartElement(localName); }
    public void WriteElementString(string localName, string value) { writer.WriteElementString(localName, value); }
  }

  public class BaseDialogViewerFactory : IBaseDialogViewerFactory
  {
    public IBaseDialogViewer Create() { return new BaseDialogViewer(); }
  }

  /// <summary>Shows a WPF dialog modally (only on a host with WPF).</summary>
  internal class BaseDialogViewer : IBaseDialogViewer
  {
    public bool? ShowDialog(System.Windows.Window dialog) { return dialog.ShowDialog(); }
  }
}
