/*
 * Adapts the migration framework's support interface to the component's migration manager. Status
 * queries and full migrations are delegated to the manager, step info is always an empty object,
 * and the begin and end callbacks do nothing.
 */
namespace torneTec.ModelDesk.PlotManager
{
    using torneTec.ModelDesk.PlotManagerInterfaces;
    using System.IO;
    using System.Text;
    using ProjectMigrationInterfacesLib;
    using ProjectMigrationSupportLib;

    internal partial class ProjectMigrationSupportImpl : IDsMigrationSupport, IDsMigrationSupportEvents
    {
        public ProjectMigrationSupportImpl(IMigrationManager migrationManager)
        {
            this.migrationManager = migrationManager;
        }

        #region IDsMigrationSupport Members

        /// <summary>
        /// A null or empty step collection reports no migration required; readiness is reported as
        /// true in every case.
        /// </summary>
        public IDsMigrationStatusInfo GetStatusInfo(IDsVersionSteps VersionSteps)
        {
            bool migrationRequired = false;
            //Check if there are version steps
            if (VersionSteps != null && VersionSteps.Count > 0)
            {
                migrationRequired = migrationManager.IsMigrationNeccessaryInGeneral(VersionSteps);
            }

            //Build migration status info. Always ready for migration.
            var statusInfo = new MigrationStatusInfo();
            statusInfo.MigrationRequired = migrationRequired;
            statusInfo.ReadyForMigration = true;

            return statusInfo;
        }

        public IDsMigrationStepInfo GetStepInfo(IDsVersionStep VersionStep)
        {
            return new MigrationStepInfo();
        }

        public bool MigrateAll(IDsMigrationSupportInfo info)
        {
            // Missing info, step or version data returns false before anything is logged.
            if (info?.VersionStep?.SourceVersion == null || info.VersionStep.TargetVersion == null)
            {
                return false;
            }
            // After the header, a source version that no migrator registers counts as success
            // without migrating. Otherwise the result is that of the full project migration.
            WriteHeaderToLogfile(info.LogFilePath);

            //Check if it is neccessary to migrate at all
            return !migrationManager.IsMigrationNeccessary(info.VersionStep.SourceVersion) || migrationManager.MigrateAllFromSpecificVersion(info);
        }

        #endregion

        #region IDsMigrationSupportEvents Members

        /// <summary>
        /// The framework's progress callbacks need no work here.
        /// </summary>
        public void BeginMigration(IDsVersionSteps VersionSteps) { }
        public void BeginMigrationStep(IDsVersionStep VersionStep) { }
        public void EndMigration() { }
        public void EndMigrationStep() { }

        #endregion

        #region Private Methods

        /// <summary>
        /// Errors while opening or writing the log are swallowed, so an unusable log path never
        /// fails a migration.
        /// </summary>
        private void WriteToLogfile(string Logfile, string Message)
        {
            try
            {
                using (StreamWriter writer = new StreamWriter(Logfile, true, Encoding.UTF8))
                {
                    writer.WriteLine(Message);
                }
            }
            catch
            {
            }
        }

        private void WriteHeaderToLogfile(string Logfile)
        {
            WriteToLogfile(Logfile, "----------------------------------------------------------------------");
            WriteToLogfile(Logfile, PlotManager.Properties.Resources.ComponentName);
            WriteToLogfile(Logfile, "----------------------------------------------------------------------");
        }

        #endregion

    }
}
