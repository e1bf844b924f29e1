// Stand-in for the host program's visualization layouter (torneTec.Visualization.Layouter), a plain renderer.
// One layouter (ServiceProviderAdapter.XDeskLayouter) keeps the open layout documents. Each document is a WinForms
// UserControl that the frame shows; it holds time and XY plotter instruments (torneTec.Visualization.Instruments.*)
// placed in a grid and grouped. A document is saved to and loaded from a file in the format that the plug-in's
// LayoutSerializer reads: BinaryFormatter int version 5, int32 stream count, per stream int64 length and bytes;
// stream 0 is the document (title, grouping, per instrument its library name, key, position and grid flag),
// stream 1 a BinaryFormatter Dictionary<string, MultiAccessStream> of the instruments' connections, keyed as in
// stream 0 (int32 count, then per connection a variable record and an int32 slot).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows.Forms;
using torneTec.Common.MessageHandler;
using torneTec.Common.VariableAccessLib;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.Visualization.Instruments.Plotter;
using torneTec.Visualization.Instruments.XYPlotter;

namespace torneTec.Visualization.Layouter
{
  /// <summary>What the layouter knows of the plug-in (set by the plug-in, typed by the plug-in's interfaces).</summary>
  public class Configuration
  {
    public static Configuration Instance { get; } = new Configuration();
    public object DataAcquisition { get; set; }
    /// <summary>The plug-in's ILayoutManager: its layouts are asked to change an instrument's type.</summary>
    public object LayoutManager { get; set; }
    /// <summary>The plug-in's ISerializationHelper: it names the file of a new document.</summary>
    public object SerializationHelper { get; set; }
  }

  public interface IXDeskLayouter
  {
    torneTec.Visualization.Layouter.LayoutDocumentManager DocumentManager { get; }
  }

  /// <summary>The layouter: one document manager.</summary>
  public class XDeskLayouter : IXDeskLayouter
  {
    public LayoutDocumentManager DocumentManager { get; } = new LayoutDocumentManager();
  }

  public interface ILayoutDocument
  {
    void Close(bool saveChanges);
    string Name { get; }
    string Title { get; }
    int UniqueID { get; }
  }

  /// <summary>
  /// A layout document: shown by the frame, it is the container window of its instruments. Its Name is the path
  /// of its file (a new document gets one on its first save).
  /// </summary>
  public class LayoutDocument : UserControl, ILayoutDocument, IContainerWindowPosition2
  {
    private static int lastUniqueID;
    private readonly LayoutDocumentManager manager;
    private string title;

    public LayoutDocument(LayoutDocumentManager manager)
    {
      this.manager = manager;
      UniqueID = ++lastUniqueID;
      BackColor = Color.White;
      InstrumentContainer = new InstrumentManager(this);
    }

    public event torneTec.Visualization.Layouter.DocumentEventHandler Closed;
    public event torneTec.Visualization.Layouter.DocumentClosingEventHandler Closing;
    public bool Dirty { get; set; }
    public torneTec.Visualization.Layouter.InstrumentManager InstrumentContainer { get; set; }
    /// <summary>True once the document's window is gone.</summary>
    public bool IsLayoutDisposed { get { return IsDisposed; } }
    public string Title { get { return title; } set { title = value; Text = value; } }
    public int UniqueID { get; set; }
    public Rectangle Position { get { return ClientRectangle; } }

    public void SetPositionAndContent(Rectangle position, Size size)
    {
      AutoScrollMinSize = size;
    }

    public void Activate()
    {
      manager.ActiveDocument = this;
      manager.OnDocumentsChanged();
    }

    /// <summary>
    /// Closes the document: Closing may cancel, turn off the save prompt or the saving; then the document is
    /// removed, Closed raised and the window disposed.
    /// </summary>
    public void Close(bool saveChanges)
    {
      var e = new LayoutDocumentClosingEventArgs { PromptDialog = Dirty, SaveChanges = saveChanges };
      Closing?.Invoke(e);
      if (e.Cancel)
      {
        return;
      }
      if (e.PromptDialog)
      {
        DialogResultCode answer = MessageHandler.Show(new SaveQuestion(Title), MessageOptions.Default, DialogResultCode.No, false);
        if (answer == DialogResultCode.Cancel)
        {
          return;
        }
        e.SaveChanges = answer == DialogResultCode.Yes;
      }
      if (e.SaveChanges)
      {
        Save();
      }
      manager.Remove(this);
      Closed?.Invoke(this);
      Dispose();
    }

    public void Save()
    {
      if (!Path.IsPathRooted(Name))
      {
        Name = NewDocumentPath();
      }
      Directory.CreateDirectory(Path.GetDirectoryName(Name));
      LayoutFile.Write(Name, this);
      Dirty = false;
    }

    public void SaveChanges()
    {
      if (Dirty)
      {
        Save();
      }
    }

    /// <summary>Asks the plug-in's layout of this document to change the instrument's type (ILayout.ChangeInstrumentType).</summary>
    internal void ChangeInstrumentType(IInstrumentCore instrument)
    {
      object layoutManager = Configuration.Instance.LayoutManager;
      var layouts = layoutManager?.GetType().GetProperty("LayoutDocuments").GetValue(layoutManager) as IEnumerable;
      foreach (object layout in layouts ?? new object[0])
      {
        if ((int)layout.GetType().GetProperty("UniqueID").GetValue(layout) == UniqueID)
        {
          layout.GetType().GetMethod("ChangeInstrumentType").Invoke(layout, new object[] { instrument });
          return;
        }
      }
    }

    /// <summary>The path of a new document's file, as the plug-in names a layout: its layout folder, title and ".lay".</summary>
    private string NewDocumentPath()
    {
      object helper = Configuration.Instance.SerializationHelper;
      var method = helper.GetType().GetMethods().First(m => m.Name == "GenerateAbsoluteFilePath" && m.GetParameters().Length == 4);
      object layoutFileType = Enum.Parse(method.GetParameters()[0].ParameterType, "Layout");
      return (string)method.Invoke(helper, new object[] { layoutFileType, Title + ".lay", null, ScopeType.StandardExperiment });
    }

    private class SaveQuestion : torneTec.Common.MessageHandler.Message
    {
      public SaveQuestion(string title) : base(MessageType.Question, "Save the changes of the layout '" + title + "'?") { }
    }
  }

  /// <summary>Keeps the open documents; the frame shows them (DocumentsChanged).</summary>
  public class LayoutDocumentManager
  {
    public List<LayoutDocument> Documents { get; } = new List<LayoutDocument>();
    public torneTec.Visualization.Layouter.ILayoutDocument ActiveDocument { get; set; }
    public event DocumentEventHandler DocumentOpened;
    /// <summary>Raised when a document was added, activated or removed.</summary>
    public event EventHandler DocumentsChanged;

    /// <summary>Creates a new, empty document and its file.</summary>
    public void CreateNewDocument(string name)
    {
      var document = new LayoutDocument(this) { Title = name, Name = name };
      document.Save();
      Add(document);
    }

    /// <summary>Loads a document from its file; DocumentOpened lets the plug-in take it.</summary>
    public void LoadDocument(string fullPath)
    {
      var document = new LayoutDocument(this) { Name = fullPath };
      LayoutFile.Read(fullPath, document);
      Add(document);
      DocumentOpened?.Invoke(document);
    }

    internal void Remove(LayoutDocument document)
    {
      Documents.Remove(document);
      if (ActiveDocument == document)
      {
        ActiveDocument = Documents.LastOrDefault();
      }
      OnDocumentsChanged();
    }

    internal void OnDocumentsChanged()
    {
      DocumentsChanged?.Invoke(this, EventArgs.Empty);
    }

    private void Add(LayoutDocument document)
    {
      Documents.Add(document);
      ActiveDocument = document;
      OnDocumentsChanged();
    }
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

  /// <summary>An instrument of a document; its position is in the document's client area.</summary>
  public class InstrumentCore : Control, IInstrumentCore, IPosition
  {
    private static int lastUniqueID;

    public InstrumentCore()
    {
      UniqueID = ++lastUniqueID;
    }

    public virtual torneTec.Visualization.Layouter.IInstrumentList Childs { get; } = new InstrumentList();
    public int UniqueID { get; set; }
    public bool Selected { get; private set; }
    public torneTec.Common.Automation.Enums.SelectionBorderStyle SelectionBorderStyle { get; set; }
    public virtual System.Drawing.Rectangle Position { get { return Bounds; } set { Bounds = value; Changed(); } }
    internal InstrumentManager Manager { get; set; }
    internal GroupInstrumentCore Group { get; set; }

    public void Select(bool addToSelection)
    {
      if (!addToSelection)
      {
        Manager?.AllInstruments.ForEach(i => i.Selected = false);
      }
      Selected = true;
      Manager?.Document.Invalidate(true);
    }

    public void Delete()
    {
      Manager.Remove(this);
      Dispose();
    }

    // No caller reaches it: the plug-in's InstrumentUnderMouse is never read.
    public torneTec.Visualization.Layouter.InstrRegionType QueryHitPointEx(System.Drawing.Point mousePos) { throw new System.NotImplementedException(); }

    /// <summary>Marks the document changed and repaints.</summary>
    internal void Changed()
    {
      Manager?.SetDirty();
      Invalidate();
    }
  }

  public interface IGroupInstrumentCore : IInstrumentCore
  {
    void Ungroup();
  }

  /// <summary>A group of instruments: moving or sizing it scales its children; it is not drawn.</summary>
  public class GroupInstrumentCore : InstrumentCore, IGroupInstrumentCore
  {
    private readonly InstrumentList children = new InstrumentList();
    private Rectangle position;

    public override IInstrumentList Childs { get { return children; } }
    internal List<IInstrumentCore> Items { get { return children.Items; } }

    public override Rectangle Position
    {
      get { return position; }
      set
      {
        Rectangle old = position;
        position = value;
        foreach (InstrumentCore child in children)
        {
          Rectangle r = child.Bounds;
          child.Bounds = Rectangle.FromLTRB(
            Scale(r.Left, old.Left, old.Width, value.Left, value.Width), Scale(r.Top, old.Top, old.Height, value.Top, value.Height),
            Scale(r.Right, old.Left, old.Width, value.Left, value.Width), Scale(r.Bottom, old.Top, old.Height, value.Top, value.Height));
        }
        Changed();
      }
    }

    public void Ungroup()
    {
      Manager.Ungroup(this);
    }

    internal void Enclose()
    {
      position = children.Cast<InstrumentCore>().Select(c => c.Bounds).Aggregate(Rectangle.Union);
    }

    private static int Scale(int v, int oldStart, int oldLength, int newStart, int newLength)
    {
      return oldLength == 0 ? newStart : newStart + (int)((long)(v - oldStart) * newLength / oldLength);
    }
  }

  /// <summary>The instruments of a document: the top-level list (instruments and groups) and their controls.</summary>
  public class InstrumentManager
  {
    private readonly InstrumentList toplevel = new InstrumentList();

    public InstrumentManager(LayoutDocument document)
    {
      Document = document;
      ContainerWindow = document;
      AllowDirtySetting = true;
    }

    public LayoutDocument Document { get; }
    public bool AllowDirtySetting { get; set; }
    public torneTec.Visualization.Layouter.IContainerWindowPosition2 ContainerWindow { get; set; }
    public IInstrumentList ToplevelInstruments { get { return toplevel; } }
    public event torneTec.Visualization.Layouter.ContainerDirtyStateEventHandler DirtyStateChanged;

    /// <summary>Every instrument that is drawn, in the order of the top-level list and of the groups.</summary>
    internal List<InstrumentCore> AllInstruments
    {
      get { return toplevel.Cast<InstrumentCore>().SelectMany(i => i is GroupInstrumentCore g ? g.Childs.Cast<InstrumentCore>() : new[] { i }).ToList(); }
    }

    public torneTec.Visualization.Layouter.InstrumentCore GroupInstruments(torneTec.Visualization.Layouter.IInstrumentCore[] instruments)
    {
      var group = new GroupInstrumentCore { Manager = this };
      toplevel.Items.Insert(toplevel.Items.IndexOf(instruments[0]), group);
      foreach (InstrumentCore instrument in instruments)
      {
        toplevel.Items.Remove(instrument);
        group.Items.Add(instrument);
        instrument.Group = group;
      }
      group.Enclose();
      SetDirty();
      return group;
    }

    internal void Add(InstrumentCore instrument)
    {
      instrument.Manager = this;
      toplevel.Items.Add(instrument);
      Document.Controls.Add(instrument);
      SetDirty();
    }

    internal void Remove(InstrumentCore instrument)
    {
      (instrument.Group?.Items ?? toplevel.Items).Remove(instrument);
      Document.Controls.Remove(instrument);
      SetDirty();
    }

    internal void Ungroup(GroupInstrumentCore group)
    {
      int index = toplevel.Items.IndexOf(group);
      toplevel.Items.RemoveAt(index);
      foreach (InstrumentCore child in group.Items)
      {
        child.Group = null;
      }
      toplevel.Items.InsertRange(index, group.Items);
      SetDirty();
    }

    internal void SetDirty()
    {
      if (AllowDirtySetting)
      {
        Document.Dirty = true;
        DirtyStateChanged?.Invoke(this, null);
      }
    }
  }

  public interface IInstrumentList : System.Collections.IEnumerable
  {
    int Count { get; }
    IInstrumentCore GetItem(int index);
  }

  public class InstrumentList : IInstrumentList
  {
    internal List<IInstrumentCore> Items { get; } = new List<IInstrumentCore>();
    public int Count { get { return Items.Count; } }
    public IInstrumentCore GetItem(int index) { return index >= 0 && index < Items.Count ? Items[index] : null; }
    public IEnumerator GetEnumerator() { return Items.ToList().GetEnumerator(); }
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

  public class LayoutDocumentClosingEventArgs : ILayoutDocumentClosingEventArgs
  {
    public bool Cancel { get; set; }
    public bool PromptDialog { get; set; }
    public bool SaveChanges { get; set; }
  }

  public delegate void ContainerDirtyStateEventHandler(object sender, IContainerDirtyStateEventArgs e);

  public delegate void DocumentClosingEventHandler(ILayoutDocumentClosingEventArgs e);

  public delegate void DocumentEventHandler(ILayoutDocument document);

  /// <summary>Which region of an instrument a point hits.</summary>
  public enum InstrRegionType
  {
    /// <summary>The point misses the instrument.</summary>
    Unknown = 0,
    /// <summary>The point lies on the instrument.</summary>
    Instrument = 1
  }

  /// <summary>The kind of a layouter instrument that the plug-in creates.</summary>
  public enum InstrumentTypes
  {
    TimePlotter = 0,
    XYPlotter = 1
  }

  /// <summary>The instrument libraries: one library with the time and the XY plotter.</summary>
  public class LibraryManager
  {
    public void Initialize(string libraryManagerPath, object arg1)
    {
      Libraries = new[] { new InstrumentLibrary() };
    }

    public IEnumerable<torneTec.Visualization.Layouter.IInstrumentLibrary> Libraries { get; set; }
  }

  public interface IInstrumentLibrary
  {
    IEnumerable<torneTec.Visualization.Layouter.ILibraryElement> LibraryElements { get; }
  }

  public class InstrumentLibrary : IInstrumentLibrary
  {
    public IEnumerable<ILibraryElement> LibraryElements { get; } = new[]
    {
      new LibraryElement { Name = "TimePlotterInstrument" }, new LibraryElement { Name = "XYPlotterInstrument" },
    };
  }

  public interface ILibraryElement
  {

  }

  public class LibraryElement : ILibraryElement
  {
    /// <summary>Creates the element's instrument at the top level of the instrument manager.</summary>
    public IInstrumentCore CreateInstrument(InstrumentManager instrumentManager, object reserved)
    {
      InstrumentCore instrument = Name == "TimePlotterInstrument" ? new TimePlotterInstrument()
        : Name == "XYPlotterInstrument" ? new XYPlotterInstrument() : (InstrumentCore)null;
      if (instrument != null)
      {
        instrumentManager.Add(instrument);
      }
      return instrument;
    }

    public string Name { get; set; }
  }

  public static class ClipboardDataFormats
  {
    /// <summary>Drag-and-drop format of a list of (measurement ID, signal path) pairs.</summary>
    public static string VariableDescription { get; } = "torneTec.Visualization.VariableDescription";
  }

  /// <summary>The layouter's stream for instrument data: a plain wrapper around another stream.</summary>
  [Serializable]
  public class MultiAccessStream : System.IO.Stream, ISerializable
  {
    private readonly System.IO.Stream inner;
    public MultiAccessStream(System.IO.Stream stream) { inner = stream; }
    protected MultiAccessStream(SerializationInfo info, StreamingContext context)
    {
      byte[] data = (byte[])info.GetValue("Data", typeof(byte[]));
      inner = new MemoryStream();
      inner.Write(data, 0, data.Length);
      inner.Position = 0;
    }
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      var copy = new MemoryStream();
      long position = inner.Position;
      inner.Position = 0;
      inner.CopyTo(copy);
      inner.Position = position;
      info.AddValue("Data", copy.ToArray());
    }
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

  /// <summary>Binds the types of a document's instrument data by their names.</summary>
  public class InstrumentDeserializationBinder : System.Runtime.Serialization.SerializationBinder
  {
    public override System.Type BindToType(string assemblyName, string typeName) { return Type.GetType(typeName + ", " + assemblyName); }
  }

  /// <summary>A variable of a connection read from a document file.</summary>
  internal class StoredVariableInfo : IVaVariableInfo
  {
    public string UniqueName { get; set; }
    public string VariableName { get; set; }
    public string VariablePath { get; set; }
  }

  /// <summary>Writes and reads a document file (see the top of this file).</summary>
  internal static class LayoutFile
  {
    private const int Version = 5;
    private const int RecordVersion = 1;

    internal static void Write(string path, LayoutDocument document)
    {
      InstrumentManager manager = document.InstrumentContainer;
      List<PlotterInstrument> instruments = manager.AllInstruments.Cast<PlotterInstrument>().ToList();
      var content = new MemoryStream();
      var writer = new BinaryWriter(content);
      writer.Write(document.Title ?? string.Empty);
      writer.Write(manager.ToplevelInstruments.GetItem(0) is GroupInstrumentCore);
      writer.Write(instruments.Count);
      var connections = new Dictionary<string, MultiAccessStream>();
      for (int i = 0; i < instruments.Count; i++)
      {
        PlotterInstrument instrument = instruments[i];
        string key = "Instrument" + (i + 1);
        writer.Write(instrument is TimePlotterInstrument ? "TimePlotterInstrument" : "XYPlotterInstrument");
        writer.Write(key);
        foreach (int v in new[] { instrument.Left, instrument.Top, instrument.Width, instrument.Height })
        {
          writer.Write(v);
        }
        writer.Write(instrument.GridShown);
        connections[key] = new MultiAccessStream(WriteConnections(instrument.Connections.ToList()));
      }
      var connectionData = new MemoryStream();
      new BinaryFormatter().Serialize(connectionData, connections);

      using (FileStream file = File.Create(path))
      {
        new BinaryFormatter().Serialize(file, Version);
        var fileWriter = new BinaryWriter(file);
        fileWriter.Write(2);
        foreach (MemoryStream stream in new[] { content, connectionData })
        {
          fileWriter.Write(stream.Length);
          fileWriter.Write(stream.ToArray());
        }
      }
    }

    internal static void Read(string path, LayoutDocument document)
    {
      var streams = new List<byte[]>();
      using (FileStream file = File.OpenRead(path))
      {
        int version = (int)new BinaryFormatter().Deserialize(file);
        if (version != Version)
        {
          throw new InvalidDataException("Unknown layout file version " + version + ".");
        }
        var fileReader = new BinaryReader(file);
        for (int count = fileReader.ReadInt32(); count > 0; count--)
        {
          streams.Add(fileReader.ReadBytes((int)fileReader.ReadInt64()));
        }
      }
      var connections = (Dictionary<string, MultiAccessStream>)new BinaryFormatter { Binder = new InstrumentDeserializationBinder() }
        .Deserialize(new MemoryStream(streams[1]));

      InstrumentManager manager = document.InstrumentContainer;
      var reader = new BinaryReader(new MemoryStream(streams[0]));
      document.Title = reader.ReadString();
      bool grouped = reader.ReadBoolean();
      var instruments = new List<IInstrumentCore>();
      for (int count = reader.ReadInt32(); count > 0; count--)
      {
        var element = new LibraryElement { Name = reader.ReadString() };
        string key = reader.ReadString();
        var instrument = (PlotterInstrument)element.CreateInstrument(manager, null);
        instrument.Bounds = new Rectangle(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());
        instrument.GridShown = reader.ReadBoolean();
        ReadConnections(instrument, connections[key]);
        instruments.Add(instrument);
      }
      if (grouped && instruments.Count > 0)
      {
        manager.GroupInstruments(instruments.ToArray());
      }
      document.Dirty = false;
    }

    private static Stream WriteConnections(List<KeyValuePair<IVaVariableInfo, int>> connections)
    {
      var stream = new MemoryStream();
      var writer = new BinaryWriter(stream, Encoding.UTF8);
      writer.Write(connections.Count);
      foreach (var connection in connections)
      {
        writer.Write(RecordVersion);
        foreach (string text in new[] { connection.Key.UniqueName, connection.Key.VariableName, connection.Key.VariablePath })
        {
          byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
          writer.Write(bytes.Length);
          writer.Write(bytes);
        }
        writer.Write(connection.Value);
      }
      return stream;
    }

    private static void ReadConnections(PlotterInstrument instrument, Stream stream)
    {
      stream.Position = 0;
      var reader = new BinaryReader(stream, Encoding.UTF8);
      for (int count = reader.ReadInt32(); count > 0; count--)
      {
        if (reader.ReadInt32() != RecordVersion)
        {
          throw new InvalidDataException("Unknown variable record version.");
        }
        var info = new StoredVariableInfo { UniqueName = ReadText(reader), VariableName = ReadText(reader), VariablePath = ReadText(reader) };
        instrument.Restore(info, reader.ReadInt32());
      }
    }

    private static string ReadText(BinaryReader reader)
    {
      return Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32()));
    }
  }
}
