// Messages about importing and migrating files.
using torneTec.Common.MessageHandler;

namespace torneTec.ModelDesk.PlotManager.Messages
{
  /// <summary>Error: a file could not be imported.</summary>
  public class IDS_IMPORT_FAILED : Message
  {
    public IDS_IMPORT_FAILED(string userType, string name) : base(MessageType.Error, $"Import of the {userType} '{name}' failed.") { }
  }

  /// <summary>Information: a file was imported.</summary>
  public class IDS_IMPORT_SUCCESSFUL : Message
  {
    public IDS_IMPORT_SUCCESSFUL(string userType, string name) : base(MessageType.Information, $"{userType} '{name}' imported.") { }
  }

  /// <summary>Question: asked before an imported file overwrites an existing one.</summary>
  public class MAIN_IMPORT_OVERWRITE : Message
  {
    public MAIN_IMPORT_OVERWRITE(string name) : base(MessageType.Question, $"The file '{name}' already exists in the experiment. Do you want to overwrite it?") { }
  }

  /// <summary>Error: a file could not be migrated.</summary>
  public class MIGRATION_FILE_MIGRATION_FAILED : Message
  {
    public MIGRATION_FILE_MIGRATION_FAILED(string name) : base(MessageType.Error, $"Migration of '{name}' failed.") { }
  }

  /// <summary>Information: a file was migrated.</summary>
  public class MIGRATION_FILE_MIGRATION_SUCCEEDED : Message
  {
    public MIGRATION_FILE_MIGRATION_SUCCEEDED(string name) : base(MessageType.Information, $"'{name}' migrated to the current version.") { }
  }

  /// <summary>Question: asked before an imported file of an older version is migrated.</summary>
  public class MIGRATION_MIGRATE_ON_IMPORT_QUESTION : Message
  {
    public MIGRATION_MIGRATE_ON_IMPORT_QUESTION(string name) : base(MessageType.Question, $"The file '{name}' was written by an older version. Do you want to migrate it to the current version while importing it?") { }
  }

  /// <summary>Information: the migration of a file starts.</summary>
  public class MIGRATION_STARTING_MIGRATION : Message
  {
    public MIGRATION_STARTING_MIGRATION(string name) : base(MessageType.Information, $"Migrating '{name}'...") { }
  }

  /// <summary>Warning: the temporary copy of a migrated file could not be deleted.</summary>
  public class MIGRATION_TEMP_FILE_DELETE_FAILED : Message
  {
    public MIGRATION_TEMP_FILE_DELETE_FAILED(string name) : base(MessageType.Warning, $"The temporary file '{name}' could not be deleted.") { }
  }
}
