namespace torneTec.ModelDesk.PlotManager
{
    using System.Collections.Generic;
    using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
    using ProjectMigrationInterfacesLib;

    public class TriggerMigrator : BaseXmlMigrator
    {
        public TriggerMigrator()
        {
            this.ContentTypes = new List<ExperimentContentType>
            {
                ExperimentContentType.Trigger,
                ExperimentContentType.Event,
            };
            this.FolderName = "Trigger";

            // The transforms are meant to be chained: 4.5, then 4.6, then 5.3, each taking the
            // previous output as input.
            this.VersionsToMigrate.Add(new ProjectMigrationSupportLib.VersionNumber() { VersionString = "4.5" });
            this.VersionsToMigrate.Add(new ProjectMigrationSupportLib.VersionNumber() { VersionString = "4.6" });
            this.VersionsToMigrate.Add(new ProjectMigrationSupportLib.VersionNumber() { VersionString = "5.3" });
        }

        public override bool MigrateFileFromSpecificVersion(string absoluteFilePath, IDsVersion sourceVersion)
        {
            bool success = false;

            string xslPath;
            switch (sourceVersion.VersionString)
            {
                case "4.5":
                    xslPath = GetXslPath(sourceVersion);
                    // No schema check is done for any version here, unlike the layout migrator;
                    // only a missing file or stylesheet gives false.
                    success = MigrateXmlWithXsl(absoluteFilePath, xslPath);
                    break;
                case "4.6":
                    xslPath = GetXslPath(sourceVersion);
                    //Migrate without Xsd Validation, because always only xsl Migrations are used.
                    //This is faster, and in special the reason for this solution is, that we want to ensure, that even files with the suffix "46\ 2013B" will migrate.
                    success = MigrateXmlWithXsl(absoluteFilePath, xslPath);
                    break;
                case "5.3":
                    xslPath = GetXslPath(sourceVersion);
                    //Migrate without Xsd Validation, because always only xsl Migrations are used.
                    //This is faster, and in special the reason for this solution is, that we want to ensure, that even files with the suffix "46\ 2013B" will migrate.
                    success = MigrateXmlWithXsl(absoluteFilePath, xslPath);
                    break;
                // Unhandled versions return true and leave the file unchanged.
                default:
                    success = true;
                    break;

            }
            return success;
        }

        public override IDsVersion GetSourceVersion(string absoluteFilePath)
        {
            // A trigger file that matches no source schema returns null and is then never migrated
            // per file.
            foreach (IDsVersionStep step in MigrationHelper.NeededVersionSteps)
            {
                var fromVersion = step.SourceVersion;
                var xsdPath = GetXsdPath(fromVersion);
                //Validate xml using xsd
                if (ValidateXmlWithXsd(absoluteFilePath, xsdPath))
                {
                    return fromVersion;
                }
            }

            return null;
        }
    }
}
