// Messages about measurements, data acquisition, simulation and triggers.
using torneTec.Common.MessageHandler;

namespace torneTec.ModelDesk.PlotManager.Messages
{
  /// <summary>Error: a measurement file could not be written.</summary>
  public class IDS_CREATE_MEASUREMENT_FAILED : Message
  {
    public IDS_CREATE_MEASUREMENT_FAILED(string name) : base(MessageType.Error, $"The measurement '{name}' could not be created.") { }
  }

  /// <summary>Information: a measurement file was written.</summary>
  public class IDS_CREATE_MEASUREMENT_SUCCESSFUL : Message
  {
    public IDS_CREATE_MEASUREMENT_SUCCESSFUL(string name) : base(MessageType.Information, $"Measurement '{name}' created.") { }
  }

  /// <summary>Information: a measurement was closed.</summary>
  public class IDS_MEASUREMENT_CLOSED : Message
  {
    public IDS_MEASUREMENT_CLOSED(string name) : base(MessageType.Information, $"Measurement '{name}' closed.") { }
  }

  /// <summary>Error: a measurement could not be closed.</summary>
  public class IDS_MEASUREMENT_CLOSED_FAILED : Message
  {
    public IDS_MEASUREMENT_CLOSED_FAILED(string name) : base(MessageType.Error, $"The measurement '{name}' could not be closed.") { }
  }

  /// <summary>Information: heading of the messages while a measurement is closed.</summary>
  public class IDS_MEASUREMENT_CLOSING : Message
  {
    public IDS_MEASUREMENT_CLOSING(string name) : base(MessageType.Information, $"Closing measurement '{name}'...") { }
  }

  /// <summary>Question: asked before an existing measurement file is overwritten.</summary>
  public class IDS_MEASUREMENT_CREATE_OVERWRITE : Message
  {
    public IDS_MEASUREMENT_CREATE_OVERWRITE(string name) : base(MessageType.Question, $"The measurement '{name}' already exists. Do you want to overwrite it?") { }
  }

  /// <summary>Information: a measurement was opened.</summary>
  public class IDS_MEASUREMENT_OPENED : Message
  {
    public IDS_MEASUREMENT_OPENED(string name) : base(MessageType.Information, $"Measurement '{name}' opened.") { }
  }

  /// <summary>Error: a measurement could not be opened.</summary>
  public class IDS_MEASUREMENT_OPENED_FAILD : Message
  {
    public IDS_MEASUREMENT_OPENED_FAILD(string name) : base(MessageType.Error, $"The measurement '{name}' could not be opened.") { }
  }

  /// <summary>Information: heading of the messages while a measurement is opened.</summary>
  public class IDS_MEASUREMENT_OPENING : Message
  {
    public IDS_MEASUREMENT_OPENING(string name) : base(MessageType.Information, $"Opening measurement '{name}'...") { }
  }

  /// <summary>Error: a measurement name is not a valid MATLAB variable name.</summary>
  public class IDS_MEASUREMENT_SAVE_FAILED_NAME : Message
  {
    public IDS_MEASUREMENT_SAVE_FAILED_NAME(string fileName) : base(MessageType.Error, $"The measurement '{fileName}' could not be saved: its name must be a valid MATLAB variable name.") { }
  }

  /// <summary>Warning: a measurement with connected signals was to be closed.</summary>
  public class IDS_MEASUREMENT_SIGNALS_CONNECTED : Message
  {
    public IDS_MEASUREMENT_SIGNALS_CONNECTED(string signals) : base(MessageType.Warning, $"The measurement cannot be closed while these signals are connected:\n{signals}") { }
  }

  /// <summary>Error: the model structure file could not be opened.</summary>
  public class IDS_MEASUREMENT_SIM_MODEL_STRUCT_OPEN_FAILED : Message
  {
    public IDS_MEASUREMENT_SIM_MODEL_STRUCT_OPEN_FAILED() : base(MessageType.Error, "The model structure of the simulation model could not be opened.") { }
  }

  /// <summary>Error: the model structure file has an unexpected format.</summary>
  public class IDS_MEASUREMENT_SIM_MODEL_STRUCT_UNEXPECTED_FILE_FORMAT : Message
  {
    public IDS_MEASUREMENT_SIM_MODEL_STRUCT_UNEXPECTED_FILE_FORMAT(string fileName) : base(MessageType.Error, $"The model structure file '{fileName}' has an unexpected format.") { }
  }

  /// <summary>Error: the model structure defines no data collectors.</summary>
  public class IDS_MODEL_NOT_PREPARED : Message
  {
    public IDS_MODEL_NOT_PREPARED() : base(MessageType.Error, "The simulation model is not prepared for data acquisition.") { }
  }

  /// <summary>Error: memory ran out while a measurement was written.</summary>
  public class IDS_OUT_OF_MEMORY : Message
  {
    public IDS_OUT_OF_MEMORY() : base(MessageType.Error, "Not enough memory.") { }
  }

  /// <summary>Error: the memory-mapped file could not be opened or read.</summary>
  public class IDS_DAQ_MMF_ACCESS_ERROR : Message
  {
    public IDS_DAQ_MMF_ACCESS_ERROR() : base(MessageType.Error, "Data acquisition stopped: the memory-mapped file of the simulation could not be accessed.") { }
  }

  /// <summary>Error: a signal could not be added on the real-time platform.</summary>
  public class IDS_DAQ_RT_ADD_VARIABLE_FAILED : Message
  {
    public IDS_DAQ_RT_ADD_VARIABLE_FAILED(string name, string path) : base(MessageType.Error, $"The signal '{name}' ({path}) could not be added to the data acquisition on the real-time platform.") { }
  }

  /// <summary>Warning: the platform delivered data for fewer signals than requested.</summary>
  public class IDS_DAQ_RT_MISMATCH_NUMBER_OF_SIGNALS : Message
  {
    public IDS_DAQ_RT_MISMATCH_NUMBER_OF_SIGNALS(int numberOfSignals, int numberOfSignalsReceived) : base(MessageType.Warning, $"The real-time platform delivered data for {numberOfSignalsReceived} of {numberOfSignals} signals. Data acquisition is stopped.") { }
  }

  /// <summary>Error: the real-time platform reported an error.</summary>
  public class IDS_DAQ_RT_UNKNOWN_ERROR : Message
  {
    public IDS_DAQ_RT_UNKNOWN_ERROR() : base(MessageType.Error, "Data acquisition stopped: unknown error on the real-time platform.") { }
  }

  /// <summary>Error: no signal could be connected on the real-time platform.</summary>
  public class IDS_DAQ_START_FAILED_RT_NO_CONNECTION : Message
  {
    public IDS_DAQ_START_FAILED_RT_NO_CONNECTION() : base(MessageType.Error, "Data acquisition could not be started: no signal is connected on the real-time platform.") { }
  }

  /// <summary>Error: no data arrived in time.</summary>
  public class IDS_DAQ_TIMEOUT_ERROR : Message
  {
    public IDS_DAQ_TIMEOUT_ERROR(int timeout) : base(MessageType.Error, $"Data acquisition stopped: no data received within {timeout} ms.") { }
  }

  /// <summary>Error: the values of a signal could not be read.</summary>
  public class IDS_DAQ_VALUE_ACCESS_ERROR : Message
  {
    public IDS_DAQ_VALUE_ACCESS_ERROR(string name) : base(MessageType.Error, $"Data acquisition stopped: the values of the signal '{name}' could not be accessed.") { }
  }

  /// <summary>Error: the simulation could not be started.</summary>
  public class IDS_SIMULATION_START_FAILED : Message
  {
    public IDS_SIMULATION_START_FAILED() : base(MessageType.Error, "The simulation could not be started.") { }
  }

  /// <summary>Information: the simulation was started.</summary>
  public class IDS_SIMULATION_START_SUCCEEDED : Message
  {
    public IDS_SIMULATION_START_SUCCEEDED() : base(MessageType.Information, "Simulation started.") { }
  }

  /// <summary>Error: the simulation could not be stopped.</summary>
  public class IDS_SIMULATION_STOP_FAILED : Message
  {
    public IDS_SIMULATION_STOP_FAILED() : base(MessageType.Error, "The simulation could not be stopped.") { }
  }

  /// <summary>Information: the simulation was stopped.</summary>
  public class IDS_SIMULATION_STOP_SUCCEEDED : Message
  {
    public IDS_SIMULATION_STOP_SUCCEEDED() : base(MessageType.Information, "Simulation stopped.") { }
  }

  /// <summary>Information: plotting was started.</summary>
  public class IDS_VISUALIZATION_STARTED : Message
  {
    public IDS_VISUALIZATION_STARTED() : base(MessageType.Information, "Plotting started.") { }
  }

  /// <summary>Information: heading of the messages while plotting is started.</summary>
  public class IDS_VISUALIZATION_STARTING : Message
  {
    public IDS_VISUALIZATION_STARTING() : base(MessageType.Information, "Starting plotting...") { }
  }

  /// <summary>Error: plotting could not be started.</summary>
  public class IDS_VISUALIZATION_START_FAILED : Message
  {
    public IDS_VISUALIZATION_START_FAILED() : base(MessageType.Error, "Plotting could not be started.") { }
  }

  /// <summary>Information: plotting was stopped.</summary>
  public class IDS_VISUALIZATION_STOPPED : Message
  {
    public IDS_VISUALIZATION_STOPPED() : base(MessageType.Information, "Plotting stopped.") { }
  }

  /// <summary>Error: plotting could not be stopped.</summary>
  public class IDS_VISUALIZATION_STOP_FAILED : Message
  {
    public IDS_VISUALIZATION_STOP_FAILED() : base(MessageType.Error, "Plotting could not be stopped.") { }
  }

  /// <summary>Error: the conditions of a trigger rule could not be read.</summary>
  public class IDS_FAIL_TO_PARSE_TRIGGER_CONDITION : Message
  {
    public IDS_FAIL_TO_PARSE_TRIGGER_CONDITION(string name) : base(MessageType.Error, $"The trigger conditions of '{name}' could not be read.") { }
  }

  /// <summary>Error: an element of a trigger file could not be read.</summary>
  public class IDS_FAIL_TO_PARSE_TRIGGER_CONDITION_NODE : Message
  {
    public IDS_FAIL_TO_PARSE_TRIGGER_CONDITION_NODE(string node) : base(MessageType.Error, $"The trigger element '{node}' could not be read.") { }
  }

  /// <summary>Warning: a start trigger condition still has the placeholder signal.</summary>
  public class IDS_START_TRIGGER_MISSING_SIGNAL : Message
  {
    public IDS_START_TRIGGER_MISSING_SIGNAL(string name) : base(MessageType.Warning, $"The start trigger '{name}' has no signal assigned to its condition.") { }
  }

  /// <summary>Warning: a stop trigger condition still has the placeholder signal.</summary>
  public class IDS_STOP_TRIGGER_MISSING_SIGNAL : Message
  {
    public IDS_STOP_TRIGGER_MISSING_SIGNAL(string name) : base(MessageType.Warning, $"The stop trigger '{name}' has no signal assigned to its condition.") { }
  }

  /// <summary>Error: a trigger time condition has a negative time.</summary>
  public class IDS_TRIGGERCONDITION_TIMELIMIT_ERROR : Message
  {
    public IDS_TRIGGERCONDITION_TIMELIMIT_ERROR(string valueName) : base(MessageType.Error, $"The value of '{valueName}' must not be negative.") { }
  }

  /// <summary>Warning: an invalid trigger rule was disabled.</summary>
  public class IDS_TRIGGER_IGNORED : Message
  {
    public IDS_TRIGGER_IGNORED(string name) : base(MessageType.Warning, $"The trigger '{name}' is invalid and is ignored.") { }
  }

  /// <summary>Warning: a trigger signal is in no measurement.</summary>
  public class IDS_TRIGGER_MISSING_SIGNAL : Message
  {
    public IDS_TRIGGER_MISSING_SIGNAL(string signalPath) : base(MessageType.Warning, $"The trigger signal '{signalPath}' is not available.") { }
  }

  /// <summary>Warning: a trigger signal resolves to several measurements.</summary>
  public class IDS_TRIGGER_SIGNAL_DUPLICATE : Message
  {
    public IDS_TRIGGER_SIGNAL_DUPLICATE(string signalPath, string measurements) : base(MessageType.Warning, $"The trigger signal '{signalPath}' is found in several measurements:\n{measurements}") { }
  }

  /// <summary>Information: the start trigger fired.</summary>
  public class IDS_TRIGGER_START_CONDITION_MET : Message
  {
    public IDS_TRIGGER_START_CONDITION_MET() : base(MessageType.Information, "Start trigger condition met.") { }
  }

  /// <summary>Information: the stop trigger fired.</summary>
  public class IDS_TRIGGER_STOP_CONDITION_MET : Message
  {
    public IDS_TRIGGER_STOP_CONDITION_MET() : base(MessageType.Information, "Stop trigger condition met.") { }
  }

  /// <summary>Warning: something other than a signal was dropped on a trigger condition.</summary>
  public class IDS_TRIGGER_TRY_DROP_NO_SIGNAL : Message
  {
    public IDS_TRIGGER_TRY_DROP_NO_SIGNAL(string source) : base(MessageType.Warning, $"Only signals can be dropped here. Drag a signal from '{source}'.") { }
  }

  /// <summary>Information: data acquisition waits for the start trigger.</summary>
  public class IDS_TRIGGER_WAITING_ON_START_CONDITION : Message
  {
    public IDS_TRIGGER_WAITING_ON_START_CONDITION() : base(MessageType.Information, "Waiting for the start trigger condition...") { }
  }
}
