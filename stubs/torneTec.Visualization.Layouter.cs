// Stand-in for the host program's torneTec.Visualization.Layouter (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace torneTec.Visualization.Layouter
{
  public class Configuration
  {
    public static Configuration Instance { get; } = new Configuration();
    public object DataAcquisition { get; set; }
    public object LayoutManager { get; set; }
    public object SerializationHelper { get; set; }
  }

  public interface IXDeskLayouter
  {
    torneTec.Visualization.Layouter.LayoutDocumentManager DocumentManager { get; }
  }

  public interface ILayoutDocument
  {
    void Close(bool arg0);
    string Name { get; }
    string Title { get; }
    int UniqueID { get; }
  }

  public class LayoutDocument : ILayoutDocument
  {
    public void Activate() { throw new System.NotImplementedException(); }
    public void Close(bool arg0) { throw new System.NotImplementedException(); }
    public event torneTec.Visualization.Layouter.DocumentEventHandler Closed;
    public event torneTec.Visualization.Layouter.DocumentClosingEventHandler Closing;
    public event System.Windows.Forms.ControlEventHandler ControlAdded;
    public event System.Windows.Forms.ControlEventHandler ControlRemoved;
    public bool Dirty { get; set; }
    public torneTec.Visualization.Layouter.InstrumentManager InstrumentContainer { get; set; }
    public bool IsLayoutDisposed { get; set; }
    public void Save() { throw new System.NotImplementedException(); }
    public void SaveChanges() { throw new System.NotImplementedException(); }
    public event System.EventHandler SizeChanged;
    public string Title { get; set; }
    public int UniqueID { get; set; }
    public bool Visible { get; set; }
    public event /*delegate void (object sender, System.EventArgs e)*/System.EventHandler VisibleChanged;
    public string Name { get; set; }
  }

  public class LayoutDocumentManager
  {
    public torneTec.Visualization.Layouter.ILayoutDocument ActiveDocument { get; set; }
    public void CreateNewDocument(string name) { throw new System.NotImplementedException(); }
    public void LoadDocument(string fullPath) { throw new System.NotImplementedException(); }
    public event DocumentEventHandler DocumentOpened;
  }

  public interface IInstrumentCore
  {
    void Select(bool addToSelection);
    torneTec.Visualization.Layouter.IInstrumentList Childs { get; }
    void Delete();
    int UniqueID { get; }
    torneTec.Visualization.Layouter.InstrRegionType QueryHitPointEx(System.Drawing.Point mousePos);
    System.Drawing.Rectangle Position { get; set; }
  }

  public class InstrumentCore : IInstrumentCore
  {
    public void Select(bool addToSelection) { throw new System.NotImplementedException(); }
    public torneTec.Visualization.Layouter.IInstrumentList Childs { get; set; }
    public void Delete() { throw new System.NotImplementedException(); }
    public int UniqueID { get; set; }
    public torneTec.Common.Automation.Enums.SelectionBorderStyle SelectionBorderStyle { get; set; }
    public torneTec.Visualization.Layouter.InstrRegionType QueryHitPointEx(System.Drawing.Point mousePos) { throw new System.NotImplementedException(); }
    public System.Drawing.Rectangle Position { get; set; }
  }

  public interface IGroupInstrumentCore : IInstrumentCore
  {
    void Ungroup();
  }

  public class GroupInstrumentCore : InstrumentCore, IGroupInstrumentCore
  {
    public void Ungroup() { throw new System.NotImplementedException(); }
  }

  public class InstrumentManager
  {
    public bool AllowDirtySetting { get; set; }
    public torneTec.Visualization.Layouter.IContainerWindowPosition2 ContainerWindow { get; set; }
    public torneTec.Visualization.Layouter.InstrumentCore GroupInstruments(torneTec.Visualization.Layouter.IInstrumentCore[] instruments) { throw new System.NotImplementedException(); }
    public IInstrumentList ToplevelInstruments { get; }
    public event torneTec.Visualization.Layouter.ContainerDirtyStateEventHandler DirtyStateChanged;
  }

  public interface IInstrumentList : System.Collections.IEnumerable
  {
    int Count { get; }
    IInstrumentCore GetItem(int index);
  }

  public interface IPosition
  {
    System.Drawing.Rectangle Position { get; set; }
  }

  public interface IContainerWindowPosition2
  {
    System.Drawing.Rectangle Position { get; }
    void SetPositionAndContent(System.Drawing.Rectangle position, System.Drawing.Size size);
  }

  public interface IContainerDirtyStateEventArgs
  {

  }

  public interface ILayoutDocumentClosingEventArgs
  {
    bool Cancel { get; set; }
    bool PromptDialog { get; set; }
    bool SaveChanges { get; set; }
  }

  public delegate void ContainerDirtyStateEventHandler(object sender, IContainerDirtyStateEventArgs e);

  public delegate void DocumentClosingEventHandler(ILayoutDocumentClosingEventArgs e);

  public delegate void DocumentEventHandler(ILayoutDocument document);

  public enum InstrRegionType
  {
    Unknown
  }

  public enum InstrumentTypes
  {
    TimePlotter,
    XYPlotter
  }

  public class LibraryManager
  {
    public void Initialize(string libraryManagerPath, object arg1) { throw new System.NotImplementedException(); }
    public IEnumerable<torneTec.Visualization.Layouter.IInstrumentLibrary> Libraries { get; set; }
  }

  public interface IInstrumentLibrary
  {
    IEnumerable<torneTec.Visualization.Layouter.ILibraryElement> LibraryElements { get; }
  }

  public interface ILibraryElement
  {

  }

  public class LibraryElement : ILibraryElement
  {
    public IInstrumentCore CreateInstrument(InstrumentManager instrumentManager, object reserved) { throw new System.NotImplementedException(); }
    public string Name { get; set; }
  }

  public static class ClipboardDataFormats
  {
    public static string VariableDescription { get; set; }
  }

  /// <summary>The layouter's stream for instrument data: a plain wrapper around another stream.</summary>
  public class MultiAccessStream : System.IO.Stream
  {
    private readonly System.IO.Stream inner;
    public MultiAccessStream(System.IO.Stream stream) { inner = stream; }
    public override bool CanRead { get { return inner.CanRead; } }
    public override bool CanSeek { get { return inner.CanSeek; } }
    public override bool CanWrite { get { return inner.CanWrite; } }
    public override long Length { get { return inner.Length; } }
    public override long Position { get { return inner.Position; } set { inner.Position = value; } }
    public override void Flush() { inner.Flush(); }
    public override int Read(byte[] b, int o, int c) { return inner.Read(b, o, c); }
    public override long Seek(long o, System.IO.SeekOrigin so) { return inner.Seek(o, so); }
    public override void SetLength(long v) { inner.SetLength(v); }
    public override void Write(byte[] b, int o, int c) { inner.Write(b, o, c); }
  }

  public class InstrumentDeserializationBinder : System.Runtime.Serialization.SerializationBinder
  {
    public override System.Type BindToType(string assemblyName, string typeName) { throw new System.NotImplementedException(); }
  }
}
