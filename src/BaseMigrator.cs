/*
 * Abstract base for migrators that each handle some content types. Subclass constructors fill
 * VersionsToMigrate and ContentTypes. Callers ask which source versions need work, then use the
 * abstract members to detect a file's version and migrate it one version at a time.
 */
namespace torneTec.ModelDesk.PlotManager
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
    using ProjectMigrationInterfacesLib;

    public abstract class BaseMigrator
    {
        protected List<IDsVersion> VersionsToMigrate { get; }
        public List<ExperimentContentType> ContentTypes { get; protected set; }

        protected BaseMigrator()
        {
            VersionsToMigrate = new List<IDsVersion>();
        }

        /// <summary>
        /// Compares by Equals against the registered versions, so an empty list gives false for any
        /// version.
        /// </summary>
        public bool IsMigrationNeccessary(IDsVersion sourceVersion)
        {
            return VersionsToMigrate.Any(version => version.Equals(sourceVersion));
        }

        public abstract bool IsMigrationNeccessaryInGeneral(string absoluteFilePath);
        public abstract bool MigrateFileFromSpecificVersion(string absoluteFilePath, IDsVersion sourceVersion);
        public abstract IDsVersion GetSourceVersion(string absoluteFilePath);
    }
}
