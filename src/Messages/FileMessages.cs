// Messages about files, references and internal errors.
using torneTec.Common.MessageHandler;

namespace torneTec.ModelDesk.PlotManager.Messages
{
  /// <summary>Information: the component was initialized.</summary>
  public class IDS_COMPONENT_INITIALIZED : Message
  {
    public IDS_COMPONENT_INITIALIZED() : base(MessageType.Information, "PlotManager initialized.") { }
  }

  /// <summary>Error: a file does not have the expected structure.</summary>
  public class IDS_CONSISTENCY_ERROR : Message
  {
    public IDS_CONSISTENCY_ERROR(string fileName) : base(MessageType.Error, $"The file '{fileName}' is inconsistent or has an unexpected format.") { }
  }

  /// <summary>Information: a new file was created.</summary>
  public class IDS_CREATED_NEW_FILE : Message
  {
    public IDS_CREATED_NEW_FILE(string userType, string name) : base(MessageType.Information, $"Created new {userType} '{name}'.") { }
  }

  /// <summary>Error: a new file could not be created.</summary>
  public class IDS_CREATED_NEW_FILE_FAILED : Message
  {
    public IDS_CREATED_NEW_FILE_FAILED(string name) : base(MessageType.Error, $"The file '{name}' could not be created.") { }
  }

  /// <summary>Error: a new name differs from an existing file only in letter case.</summary>
  public class IDS_CREATED_NEW_FILE_FAILED_CASE_SENSITIVE : Message
  {
    public IDS_CREATED_NEW_FILE_FAILED_CASE_SENSITIVE(string userType, string name) : base(MessageType.Error, $"The {userType} '{name}' cannot be created: a file whose name differs only in letter case already exists.") { }
  }

  /// <summary>Error: a new file of the given kind could not be created.</summary>
  public class IDS_CREATED_NEW_FILE_FAILED_WIRT_NAME : Message
  {
    public IDS_CREATED_NEW_FILE_FAILED_WIRT_NAME(string userType, string name) : base(MessageType.Error, $"The {userType} '{name}' could not be created.") { }
  }

  /// <summary>Question: asked before an existing file is overwritten.</summary>
  public class IDS_EXISTING_FILE_OVERWRITE : Message
  {
    public IDS_EXISTING_FILE_OVERWRITE(string userType, string name) : base(MessageType.Question, $"The {userType} '{name}' already exists. Do you want to overwrite it?") { }
  }

  /// <summary>Error: a file could not be copied.</summary>
  public class IDS_FILE_COPY_FAILED : Message
  {
    public IDS_FILE_COPY_FAILED(string name, string directoryName) : base(MessageType.Error, $"The file '{name}' could not be copied to '{directoryName}'.") { }
  }

  /// <summary>Question: asked before a file is deleted.</summary>
  public class IDS_FILE_DELETE : Message
  {
    public IDS_FILE_DELETE(string name) : base(MessageType.Question, $"Do you really want to delete the file '{name}'?") { }
  }

  /// <summary>Error: a file could not be deleted.</summary>
  public class IDS_FILE_DELETE_FAILED : Message
  {
    public IDS_FILE_DELETE_FAILED(string name, string reason) : base(MessageType.Error, $"The file '{name}' could not be deleted: {reason}") { }
  }

  /// <summary>Warning: a file to delete is still referenced.</summary>
  public class IDS_FILE_ISREFERENCED : Message
  {
    public IDS_FILE_ISREFERENCED(string name) : base(MessageType.Warning, $"The file '{name}' is referenced by the experiment and cannot be deleted.") { }
  }

  /// <summary>Error: a file is not in the project pool.</summary>
  public class IDS_FILE_IS_MISSING_IN_POOL : Message
  {
    public IDS_FILE_IS_MISSING_IN_POOL() : base(MessageType.Error, "The file is missing in the project pool.") { }
  }

  /// <summary>Error: a file does not exist.</summary>
  public class IDS_FILE_NOT_FOUND : Message
  {
    public IDS_FILE_NOT_FOUND(string name) : base(MessageType.Error, $"The file '{name}' was not found.") { }
  }

  /// <summary>Error: an unexpected exception was caught.</summary>
  public class IDS_INTERNAL_EXCEPTION : Message
  {
    public IDS_INTERNAL_EXCEPTION(string exceptionType, string location, string message) : base(MessageType.Error, $"Internal error: {exceptionType} in {location}: {message}") { }
  }

  /// <summary>Error: an internal object was used before it was set.</summary>
  public class IDS_INTERNAL_MEMBER_UNINITIALIZED : Message
  {
    public IDS_INTERNAL_MEMBER_UNINITIALIZED(string member) : base(MessageType.Error, $"Internal error: '{member}' is not initialized.") { }
  }

  /// <summary>Error: a reference could not be added.</summary>
  public class IDS_REFERENCE_FAILED : Message
  {
    public IDS_REFERENCE_FAILED(string userType, string name) : base(MessageType.Error, $"The reference to the {userType} '{name}' could not be added.") { }
  }

  /// <summary>Information: a reference was added.</summary>
  public class IDS_REFERENCE_SUCCESSFUL : Message
  {
    public IDS_REFERENCE_SUCCESSFUL(string userType, string name) : base(MessageType.Information, $"Reference to the {userType} '{name}' added.") { }
  }

  /// <summary>Error: a reference could not be removed.</summary>
  public class IDS_REMOVED_REFERENCE_FAILED : Message
  {
    public IDS_REMOVED_REFERENCE_FAILED(string userType, string name) : base(MessageType.Error, $"The reference to the {userType} '{name}' could not be removed.") { }
  }

  /// <summary>Information: a reference was removed.</summary>
  public class IDS_REMOVED_REFERENCE_SUCCESSFUL : Message
  {
    public IDS_REMOVED_REFERENCE_SUCCESSFUL(string userType, string name) : base(MessageType.Information, $"Reference to the {userType} '{name}' removed.") { }
  }
}
