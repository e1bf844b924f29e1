/*
 * Routes migration requests for this component's project files to a fixed set of migrators: one
 * for layout configurations and one for triggers and events. Version queries check each migrator's
 * registered versions, while file queries use the file's migrator and its schema checks.
 * Project-wide migration walks every stored file of each matching content type for one version
 * step, logs each result and stops at the first failure. Single-file migration replays every
 * needed step from the file's detected version onward.
 */
namespace torneTec.ModelDesk.PlotManager
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using torneTec.ModelDesk.BaseLibraries.ProjectAccess;
    using torneTec.ModelDesk.PlotManagerInterfaces;
    using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
    using ProjectMigrationInterfacesLib;

    public class MigrationManager : IMigrationManager
    {
        /// <summary>
        /// Lookups by content type use FirstOrDefault, so if two migrators listed the same type,
        /// the first in this list would win.
        /// </summary>
        private readonly List<BaseMigrator> migrators;
        private IMessageWrapperExt messageManager;

        public MigrationManager(IMessageWrapperExt messageManager)
        {
            this.messageManager = messageManager;

            migrators = new List<BaseMigrator>
            {
                new LayoutConfigurationMigrator(),
                new TriggerMigrator(),
            };
        }

        /// <summary>
        /// Returns true as soon as any step's source version is registered by any migrator. An
        /// empty step collection gives false.
        /// </summary>
        public bool IsMigrationNeccessaryInGeneral(IDsVersionSteps versionSteps)
        {
            foreach (IDsVersionStep versionStep in versionSteps)
            {
                foreach (BaseMigrator migrator in migrators)
                {
                    if (migrator.IsMigrationNeccessary(versionStep.SourceVersion))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Asks every migrator with no early exit; the result is true if at least one registers the
        /// version.
        /// </summary>
        public bool IsMigrationNeccessary(IDsVersion sourceVersion)
        {
            bool migrationNecessary = false;

            foreach (BaseMigrator migrator in migrators)
            {
                migrationNecessary |= migrator.IsMigrationNeccessary(sourceVersion);
            }

            return migrationNecessary;
        }

        public bool IsMigrationNeccessaryForFile(ExperimentContentType contentType, string absoluteFilePath)
        {
            //Get Migrator for content
            BaseMigrator migrator = migrators.FirstOrDefault(x => x.ContentTypes.Contains(contentType));
            // A file that already validates against the current schema needs nothing. With no
            // migrator for the type, the null-conditional call below yields null and the method
            // returns false.
            if (migrator != null)
            {
                //Check general migration
                if (!migrator.IsMigrationNeccessaryInGeneral(absoluteFilePath))
                {
                    return false;
                }
            }

            IDsVersion version = migrator?.GetSourceVersion(absoluteFilePath);
            if (version != null)
            {
                foreach (IDsVersionStep step in MigrationHelper.NeededVersionSteps)
                {
                    // Only steps whose source is the detected version or later count. For a file
                    // detected as 4.6, steps from 4.6 onward qualify, and the answer is true if
                    // the migrator registers any of their source versions.
                    if (!step.SourceVersion.IsLessThan(version))
                    {
                        //Validate if migration for file is possible
                        if (migrator.IsMigrationNeccessary(step.SourceVersion))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Writes a start line to info.LogFilePath first. File names from the project pool are
        /// resolved against the component's storage folder.
        /// </summary>
        public bool MigrateAllFromSpecificVersion(IDsMigrationSupportInfo info)
        {
            WriteToLogfile(info.LogFilePath, string.Format(Properties.Resources.Project_Migration_Start, info.LogFilePath));

            //Migrate it for all known migrators
            string absoluteStoragePath = ProjectPoolAdapter.GetStoragePath(Properties.Resources.ComponentName);
            foreach (BaseMigrator migrator in migrators)
            {
                if (migrator.IsMigrationNeccessary(info.VersionStep.SourceVersion))
                {
                    foreach (ExperimentContentType contentType in migrator.ContentTypes)
                    {
                        IEnumerable<string> absoluteFilePaths = ProjectPoolAdapter.GetAvailableObjects(Properties.Resources.ComponentName, contentType, ScopeType.All);
                        foreach (string fileName in absoluteFilePaths)
                        {
                            string absoluteFilePath = Path.Combine(absoluteStoragePath, fileName);
                            string fileNameWoExt = Path.GetFileNameWithoutExtension(absoluteFilePath);
                            // Files listed by the project pool but absent on disk are logged as
                            // skipped and do not fail the step.
                            if (!File.Exists(absoluteFilePath))
                            {
                                WriteToLogfile(info.LogFilePath, string.Format(Properties.Resources.Project_Migration_Skipped, fileNameWoExt, info.VersionStep.TargetVersion.VersionString));
                                continue;
                            }

                            if (migrator.MigrateFileFromSpecificVersion(absoluteFilePath, info.VersionStep.SourceVersion))
                            {
                                WriteToLogfile(info.LogFilePath, string.Format(Properties.Resources.Project_Migration_Info, fileNameWoExt, info.VersionStep.TargetVersion.VersionString));
                            }
                            else
                            {
                                WriteToLogfile(info.LogFilePath, string.Format(Properties.Resources.Project_Migration_Fail, fileNameWoExt, info.VersionStep.TargetVersion.VersionString));
                                // The first failed file ends the whole run with false. Files
                                // already migrated stay migrated, and no success line is written.
                                return false;
                            }
                        }
                    }
                }
            }

            //All migrations successful
            WriteToLogfile(info.LogFilePath, string.Format(Properties.Resources.Project_Migration_Success, ProjectPoolAdapter.GetStoragePath(Properties.Resources.ComponentName), info.VersionStep.TargetVersion.VersionString));
            return true;
        }

        /// <summary>
        /// Returns false when no migrator handles the type. Returns true without changes when the
        /// file's source version cannot be detected.
        /// </summary>
        public bool MigrateToCurrentVersion(ExperimentContentType contentType, string absoluteFilePath)
        {
            BaseMigrator migrator = migrators.FirstOrDefault(x => x.ContentTypes.Contains(contentType));
            if (migrator == null)
            {
                return false;
            }

            bool success = true;
            IDsVersion version = migrator.GetSourceVersion(absoluteFilePath);

            if (version != null)
            {
                foreach (IDsVersionStep step in MigrationHelper.NeededVersionSteps)
                {
                    if (!step.SourceVersion.IsLessThan(version))
                    {
                        if (migrator.IsMigrationNeccessary(step.SourceVersion))
                        {
                            // Steps run in list order, each rewriting the file in place. If the
                            // list holds steps from 4.5, 4.6 and 5.3, a 4.5 trigger file passes
                            // through each stylesheet in turn. A failed step does not stop later
                            // ones, but the result becomes false.
                            success &= migrator.MigrateFileFromSpecificVersion(absoluteFilePath, step.SourceVersion);
                        }
                    }
                }
            }

            return success;
        }
        /// <summary>
        /// Appends one UTF-8 line to the log. Any error while opening or writing is swallowed, so
        /// logging never interrupts a migration.
        /// </summary>
        public void WriteToLogfile(string logfile, string message)
        {
            try
            {
                using (StreamWriter writer = new StreamWriter(logfile, true, Encoding.UTF8))
                {
                    writer.WriteLine(message);
                }
            }
            catch
            {
            }
        }
    }
}
