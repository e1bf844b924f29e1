// Stand-in for the host program's MATLAB connection client (torneTec.CmnDSMLConClientDotNet) and for the MATLAB
// with Simulink it connects to. A connection is made to an existing installation folder only. A session runs the
// commands the plug-in sends:
//   cd('<folder>'), load_system('<model file>'), set_param('<model>','SimulationCommand','start'|'stop'),
//   disp(get_param('<model>','SimulationStatus'))   (prints "stopped" or "running");
// any other command is taken without effect. A running simulation writes the rows of its plot collectors to the
// memory-mapped file "Local\E1043B0F-B0C6-4f41-A3DF-F9C5320DB844" (20 MiB): a uint32 write offset, then rows
// [uint32 length][uint32 content ID][int32 value count][int32 data type][double time][values as double]; a zero
// length marks the wrap back to offset 4. Simulated time starts at 0 and runs with the clock; each collector writes
// a row every sampling period. The collectors (ContentID, SamplingPeriod, Signal@Idx) come from the model-structure
// file beside the model file (same name, ".xml"); value i of a row (signal Idx i) is (i + 1) * sin(t). The model file
// lists the model's trigger blocks, one a line: "StartTrigger <content ID> <time>" or "StopTrigger <content ID>
// <time>": from that simulated time on, that collector's rows carry data type 1 (start condition met) or 4 (stop
// condition met) instead of 0. Under Mono a named memory-mapped file is shared within one process: this MATLAB
// runs in the host's process.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.XPath;

namespace torneTec.CmnDSMLConClientDotNet
{
  /// <summary>A connection to a running MATLAB.</summary>
  public interface IMatlabAccess
  {
    string Execute(string command, bool displayOutput, bool returnOutput);
    bool IsMatlabAlive(bool showMessage);
    void IsMUMatlabOpen(ref bool isOpen);
    void CloseMatlab(bool force);
  }

  /// <summary>Creates connections to the MATLAB of an installation.</summary>
  public interface IMatlabConnectionCreator
  {
    IMatlabAccess CreateConnection(string installationRoot);
  }

  /// <summary>The entry point of the MATLAB connection client.</summary>
  public class MatlabConnection
  {
    public IMatlabConnectionCreator GetMatlabConnectionCreator() { return new MatlabConnectionCreator(); }
  }

  internal class MatlabConnectionCreator : IMatlabConnectionCreator
  {
    public IMatlabAccess CreateConnection(string installationRoot)
    {
      return Directory.Exists(installationRoot) ? new MatlabSession() : null;
    }
  }

  /// <summary>A MATLAB session with its current folder and its loaded Simulink models.</summary>
  internal class MatlabSession : IMatlabAccess
  {
    private const string Text = @"'((?:[^']|'')*)'";
    private static readonly Regex Cd = Command(@"cd\(" + Text + @"\)");
    private static readonly Regex LoadSystem = Command(@"load_system\(" + Text + @"\)");
    private static readonly Regex SetCommand = Command(@"set_param\(" + Text + @",\s*'SimulationCommand',\s*'(start|stop)'\)");
    private static readonly Regex GetStatus = Command(@"disp\(get_param\(" + Text + @",\s*'SimulationStatus'\)\)");

    private readonly Dictionary<string, Simulation> models = new Dictionary<string, Simulation>();
    private string currentFolder = Directory.GetCurrentDirectory();
    private bool open = true;

    public string Execute(string command, bool displayOutput, bool returnOutput)
    {
      string output = open ? Run(command.Trim()) : string.Empty;
      return returnOutput ? output : string.Empty;
    }

    public bool IsMatlabAlive(bool showMessage) { return open; }
    public void IsMUMatlabOpen(ref bool isOpen) { isOpen = open; }

    public void CloseMatlab(bool force)
    {
      foreach (Simulation simulation in models.Values)
      {
        simulation.Stop();
      }
      models.Clear();
      open = false;
    }

    private string Run(string command)
    {
      Match match;
      if ((match = Cd.Match(command)).Success)
      {
        string folder = Path.Combine(currentFolder, Argument(match, 1));
        if (!Directory.Exists(folder))
        {
          return "Error using cd: Cannot CD to " + folder + " (Name is nonexistent or not a directory).";
        }
        currentFolder = folder;
      }
      else if ((match = LoadSystem.Match(command)).Success)
      {
        string file = Path.Combine(currentFolder, Argument(match, 1));
        if (!File.Exists(file))
        {
          return "Error using load_system: " + file + " not found.";
        }
        string name = Path.GetFileNameWithoutExtension(file);
        if (!models.ContainsKey(name))
        {
          models.Add(name, new Simulation(file));
        }
      }
      else if ((match = SetCommand.Match(command)).Success)
      {
        Simulation simulation;
        if (!models.TryGetValue(Argument(match, 1), out simulation))
        {
          return "Error using set_param: Invalid Simulink object name: " + Argument(match, 1);
        }
        if (match.Groups[2].Value == "start")
        {
          simulation.Start();
        }
        else
        {
          simulation.Stop();
        }
      }
      else if ((match = GetStatus.Match(command)).Success)
      {
        Simulation simulation;
        if (!models.TryGetValue(Argument(match, 1), out simulation))
        {
          return "Error using get_param: Invalid Simulink object name: " + Argument(match, 1);
        }
        return simulation.IsRunning ? "running" : "stopped";
      }
      return string.Empty;
    }

    private static Regex Command(string pattern)
    {
      return new Regex(@"^" + pattern + @"\s*;?$");
    }

    private static string Argument(Match match, int group)
    {
      return match.Groups[group].Value.Replace("''", "'");
    }
  }

  /// <summary>The simulation of a Simulink model: writes its plot collectors' rows while it runs.</summary>
  internal class Simulation
  {
    private const string MapName = "Local\\E1043B0F-B0C6-4f41-A3DF-F9C5320DB844";
    private const int MapSize = 20971520;
    private const int RowHeader = 24;

    private readonly string modelFile;
    private Thread thread;
    private volatile bool running;

    internal Simulation(string modelFile)
    {
      this.modelFile = modelFile;
    }

    internal bool IsRunning { get { return running; } }

    internal void Start()
    {
      if (running)
      {
        return;
      }
      List<Collector> collectors = ReadCollectors(Path.ChangeExtension(modelFile, ".xml"));
      ReadTriggers(collectors);
      MemoryMappedFile map = MemoryMappedFile.CreateOrOpen(MapName, MapSize, MemoryMappedFileAccess.ReadWrite);
      running = true;
      thread = new Thread(() => Run(map, collectors)) { IsBackground = true };
      thread.Start();
    }

    internal void Stop()
    {
      running = false;
      thread?.Join();
      thread = null;
    }

    private void Run(MemoryMappedFile map, List<Collector> collectors)
    {
      double basePeriod = collectors.Count > 0 ? collectors.Min(c => c.Period) : 0.01;
      foreach (Collector collector in collectors)
      {
        collector.Ticks = Math.Max(1, (long)Math.Round(collector.Period / basePeriod));
      }

      using (map)
      using (MemoryMappedViewAccessor view = map.CreateViewAccessor(0, MapSize))
      {
        uint offset = sizeof(uint);
        view.Write(0, offset);
        Stopwatch clock = Stopwatch.StartNew();
        for (long step = 0; running; )
        {
          for (; step * basePeriod <= clock.Elapsed.TotalSeconds; step++)
          {
            double time = step * basePeriod;
            foreach (Collector collector in collectors.Where(c => step % c.Ticks == 0))
            {
              offset = WriteRow(view, offset, collector, time);
            }
          }
          Thread.Sleep(10);
        }
      }
    }

    private static uint WriteRow(MemoryMappedViewAccessor view, uint offset, Collector collector, double time)
    {
      uint length = (uint)(RowHeader + 8 * collector.Size);
      if (offset + length > MapSize)
      {
        if (offset + sizeof(uint) <= MapSize)
        {
          view.Write(offset, 0u);
        }
        offset = sizeof(uint);
      }
      view.Write(offset, length);
      view.Write(offset + 4, collector.ContentID);
      view.Write(offset + 8, collector.Size);
      view.Write(offset + 12, time >= collector.TriggerTime ? collector.TriggerDataType : 0);
      view.Write(offset + 16, time);
      for (int i = 0; i < collector.Size; i++)
      {
        view.Write(offset + RowHeader + 8 * i, (i + 1) * Math.Sin(time));
      }
      Thread.MemoryBarrier();
      view.Write(0, offset + length);
      return offset + length;
    }

    private static List<Collector> ReadCollectors(string structureFile)
    {
      List<Collector> collectors = new List<Collector>();
      XPathNavigator plotSignals = new XPathDocument(structureFile).CreateNavigator().SelectSingleNode("ActualModel/PlotSignals");
      foreach (XPathNavigator node in plotSignals.SelectChildren(XPathNodeType.Element))
      {
        XPathNodeIterator indices = node.Select(".//Signal/@Idx");
        int size = 0;
        foreach (XPathNavigator index in indices)
        {
          size = Math.Max(size, int.Parse(index.Value) + 1);
        }
        collectors.Add(new Collector
        {
          ContentID = uint.Parse(node.SelectSingleNode("ContentID").Value),
          Period = double.Parse(node.SelectSingleNode("SamplingPeriod")?.Value ?? "0.001", CultureInfo.InvariantCulture),
          Size = size
        });
      }
      return collectors;
    }

    private void ReadTriggers(List<Collector> collectors)
    {
      foreach (string line in File.ReadAllLines(modelFile))
      {
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 3 && (words[0] == "StartTrigger" || words[0] == "StopTrigger"))
        {
          foreach (Collector collector in collectors.Where(c => c.ContentID.ToString(CultureInfo.InvariantCulture) == words[1]))
          {
            collector.TriggerDataType = words[0] == "StartTrigger" ? 1 : 4;
            collector.TriggerTime = double.Parse(words[2], CultureInfo.InvariantCulture);
          }
        }
      }
    }

    private class Collector
    {
      public uint ContentID;
      public double Period;
      public int Size;
      public long Ticks;
      public int TriggerDataType;
      public double TriggerTime = double.MaxValue;
    }
  }
}
