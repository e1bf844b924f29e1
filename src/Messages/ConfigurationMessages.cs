// Messages about layout configurations and layouts.
using torneTec.Common.MessageHandler;

namespace torneTec.ModelDesk.PlotManager.Messages
{
  /// <summary>Question: asked when the signal buffer size of the open configuration changed.</summary>
  public class IDS_ACTIVE_CONFIGURATION_SIGNAL_BUFFER_SIZE_CHANGED : Message
  {
    public IDS_ACTIVE_CONFIGURATION_SIGNAL_BUFFER_SIZE_CHANGED(string name) : base(MessageType.Question, $"The signal buffer size of the layout configuration '{name}' has changed. The configuration is closed. Do you want to open it again?") { }
  }

  /// <summary>Question: asked when the active simulation model changed.</summary>
  public class IDS_ACTIVE_MODEL_CHANGED : Message
  {
    public IDS_ACTIVE_MODEL_CHANGED(string name) : base(MessageType.Question, $"The active simulation model has changed. The layout configuration '{name}' is closed. Do you want to open it again with the new model?") { }
  }

  /// <summary>Information: a layout configuration was activated.</summary>
  public class IDS_CONFIGURATION_ACTIVATED : Message
  {
    public IDS_CONFIGURATION_ACTIVATED(string name) : base(MessageType.Information, $"Layout configuration '{name}' activated.") { }
  }

  /// <summary>Information: heading of the messages while a layout configuration is activated.</summary>
  public class IDS_CONFIGURATION_ACTIVATING : Message
  {
    public IDS_CONFIGURATION_ACTIVATING(string fileName) : base(MessageType.Information, $"Activating layout configuration '{fileName}'...") { }
  }

  /// <summary>Information: heading of the messages while a layout configuration is created.</summary>
  public class IDS_CONFIGURATION_CREATING : Message
  {
    public IDS_CONFIGURATION_CREATING() : base(MessageType.Information, "Creating a new layout configuration...") { }
  }

  /// <summary>Question: asked when parts of a layout configuration could not be loaded.</summary>
  public class IDS_CONFIGURATION_ERRORS_DURING_LOAD : Message
  {
    public IDS_CONFIGURATION_ERRORS_DURING_LOAD(string fileName) : base(MessageType.Question, $"Errors occurred while loading the layout configuration '{fileName}'. Do you want to continue?") { }
  }

  /// <summary>Information: heading of the messages while a layout configuration is opened.</summary>
  public class IDS_CONFIGURATION_OPENING : Message
  {
    public IDS_CONFIGURATION_OPENING(string name) : base(MessageType.Information, $"Opening layout configuration '{name}'...") { }
  }

  /// <summary>Information: a layout configuration was saved.</summary>
  public class IDS_CONFIGURATION_SAVED : Message
  {
    public IDS_CONFIGURATION_SAVED(string name) : base(MessageType.Information, $"Layout configuration '{name}' saved.") { }
  }

  /// <summary>Question: asked before a changed layout configuration is closed.</summary>
  public class IDS_LAYOUTCONFIGURATION_CHANGE : Message
  {
    public IDS_LAYOUTCONFIGURATION_CHANGE(string name) : base(MessageType.Question, $"The layout configuration '{name}' has been changed. Do you want to save the changes?") { }
  }

  /// <summary>Information: the layout configuration was closed.</summary>
  public class IDS_LAYOUTCONFIGURATION_CLOSE : Message
  {
    public IDS_LAYOUTCONFIGURATION_CLOSE() : base(MessageType.Information, "Layout configuration closed.") { }
  }

  /// <summary>Error: the layout configuration could not be closed.</summary>
  public class IDS_LAYOUTCONFIGURATION_CLOSE_FAILD : Message
  {
    public IDS_LAYOUTCONFIGURATION_CLOSE_FAILD() : base(MessageType.Error, "The layout configuration could not be closed.") { }
  }

  /// <summary>Question: asked before an existing layout configuration file is overwritten.</summary>
  public class IDS_LAYOUTCONFIGURATION_CREATE_OVERWRITE : Message
  {
    public IDS_LAYOUTCONFIGURATION_CREATE_OVERWRITE(string filePath) : base(MessageType.Question, $"The layout configuration '{filePath}' already exists. Do you want to overwrite it?") { }
  }

  /// <summary>Information: the layout configuration was opened.</summary>
  public class IDS_LAYOUTCONFIGURATION_OPEN : Message
  {
    public IDS_LAYOUTCONFIGURATION_OPEN() : base(MessageType.Information, "Layout configuration opened.") { }
  }

  /// <summary>Error: the layout configuration could not be opened.</summary>
  public class IDS_LAYOUTCONFIGURATION_OPEN_FAILD : Message
  {
    public IDS_LAYOUTCONFIGURATION_OPEN_FAILD() : base(MessageType.Error, "The layout configuration could not be opened.") { }
  }

  /// <summary>Error: the layout configuration could not be saved.</summary>
  public class IDS_LAYOUT_CONFIGURATION_SAVE_FAILED : Message
  {
    public IDS_LAYOUT_CONFIGURATION_SAVE_FAILED() : base(MessageType.Error, "The layout configuration could not be saved.") { }
  }

  /// <summary>Error: a layout configuration was opened without an active model.</summary>
  public class IDS_MISSING_MODEL : Message
  {
    public IDS_MISSING_MODEL() : base(MessageType.Error, "There is no active simulation model. The layout configuration cannot be opened.") { }
  }

  /// <summary>Information: a layout was closed.</summary>
  public class IDS_CLOSE_LAYOUT : Message
  {
    public IDS_CLOSE_LAYOUT(string fileName) : base(MessageType.Information, $"Layout '{fileName}' closed.") { }
  }

  /// <summary>Warning: a layout was to be closed during data acquisition.</summary>
  public class IDS_CLOSE_LAYOUT_FAILED_DUE_TO_SIMULATION : Message
  {
    public IDS_CLOSE_LAYOUT_FAILED_DUE_TO_SIMULATION(string fileName) : base(MessageType.Warning, $"The layout '{fileName}' cannot be closed while data acquisition is running.") { }
  }

  /// <summary>Error: a layout could not be closed.</summary>
  public class IDS_CLOSE_LAYOUT_FAILED_WITH_NAME : Message
  {
    public IDS_CLOSE_LAYOUT_FAILED_WITH_NAME(string fileName) : base(MessageType.Error, $"The layout '{fileName}' could not be closed.") { }
  }

  /// <summary>Information: heading of the messages while a layout is opened.</summary>
  public class IDS_LAYOUT_OPENING : Message
  {
    public IDS_LAYOUT_OPENING(string layoutName) : base(MessageType.Information, $"Opening layout '{layoutName}'...") { }
  }

  /// <summary>Error: a layout document was opened that no listed layout matches.</summary>
  public class IDS_LAYOUT_OPEN_ISOLATED_ERROR : Message
  {
    public IDS_LAYOUT_OPEN_ISOLATED_ERROR(string fileName) : base(MessageType.Error, $"The layout '{fileName}' does not belong to the active layout configuration and is closed.") { }
  }

  /// <summary>Information: a layout was saved.</summary>
  public class IDS_LAYOUT_SAVED : Message
  {
    public IDS_LAYOUT_SAVED(string fileName) : base(MessageType.Information, $"Layout '{fileName}' saved.") { }
  }

  /// <summary>Error: a layout could not be saved.</summary>
  public class IDS_LAYOUT_SAVED_FAILED_WITH_NAME : Message
  {
    public IDS_LAYOUT_SAVED_FAILED_WITH_NAME(string fileName) : base(MessageType.Error, $"The layout '{fileName}' could not be saved.") { }
  }

  /// <summary>Error: save-as onto a layout that already exists in the pool.</summary>
  public class IDS_LAYOUT_SAVE_AS_FAILED_EXISTING : Message
  {
    public IDS_LAYOUT_SAVE_AS_FAILED_EXISTING() : base(MessageType.Error, "The layout could not be saved: a layout with this name already exists in the pool.") { }
  }

  /// <summary>Warning: a signal of a layout is not in any measurement.</summary>
  public class IDS_LAYOUT_SIGNAL_NOT_FOUND : Message
  {
    public IDS_LAYOUT_SIGNAL_NOT_FOUND(string signalName) : base(MessageType.Warning, $"The signal '{signalName}' of the layout was not found.") { }
  }

  /// <summary>Information: a layout was opened.</summary>
  public class IDS_OPEN_LAYOUT : Message
  {
    public IDS_OPEN_LAYOUT(string fileName) : base(MessageType.Information, $"Layout '{fileName}' opened.") { }
  }

  /// <summary>Error: the instruments of a layout could not be loaded.</summary>
  public class IDS_OPEN_LAYOUT_FAILED_INVALID : Message
  {
    public IDS_OPEN_LAYOUT_FAILED_INVALID(string fileName) : base(MessageType.Error, $"The layout '{fileName}' is invalid: its instruments could not be loaded.") { }
  }

  /// <summary>Error: a layout could not be opened.</summary>
  public class IDS_OPEN_LAYOUT_FAILED_WITH_NAME : Message
  {
    public IDS_OPEN_LAYOUT_FAILED_WITH_NAME(string fileName) : base(MessageType.Error, $"The layout '{fileName}' could not be opened.") { }
  }

  /// <summary>Question: asked before a changed layout is closed.</summary>
  public class IDS_SAVE_LAYOUT_QUESTION : Message
  {
    public IDS_SAVE_LAYOUT_QUESTION(string fileName) : base(MessageType.Question, $"The layout '{fileName}' has been changed. Do you want to save it?") { }
  }

  /// <summary>Error: the signal connections of a layout could not be read.</summary>
  public class IDS_UNABLE_TO_READ_LAYOUT_VARIABLES : Message
  {
    public IDS_UNABLE_TO_READ_LAYOUT_VARIABLES() : base(MessageType.Error, "The signals of the layout could not be read.") { }
  }
}
