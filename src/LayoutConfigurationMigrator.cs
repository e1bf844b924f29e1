/*
 * Migrates layout configuration XML files, with 4.5 as the only registered source version.
 * Detecting the version and migrating both use the schema and stylesheet lookups and the
 * validation helpers of BaseXmlMigrator.
 */
namespace torneTec.ModelDesk.PlotManager
{
    using System.Collections.Generic;
    using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
    using ProjectMigrationInterfacesLib;

    public class LayoutConfigurationMigrator : BaseXmlMigrator
    {
        public LayoutConfigurationMigrator()
        {
            this.ContentTypes = new List<ExperimentContentType>
            {
                ExperimentContentType.LayoutConfiguration
            };
            this.FolderName = "LayoutConfiguration";

            this.VersionsToMigrate.Add(new ProjectMigrationSupportLib.VersionNumber() { VersionString = "4.5" });
        }

        public override bool MigrateFileFromSpecificVersion(string absoluteFilePath, IDsVersion sourceVersion)
        {
            bool success = false;

            // A 4.5 file must first validate against the 4.5 schema before the stylesheet rewrites
            // it in place. A failed validation returns false and leaves the file untouched.
            if (sourceVersion.VersionString == "4.5")
            {
                var xslPath = GetXslPath(sourceVersion);
                var xsdPath = GetXsdPath(sourceVersion);
                //Validate and Migrate
                if (ValidateXmlWithXsd(absoluteFilePath, xsdPath))
                {
                    success = MigrateXmlWithXsl(absoluteFilePath, xslPath);
                }
            }
            else
            {
                // Any other version counts as success without touching the file.
                success = true;
            }

            return success;
        }

        public override IDsVersion GetSourceVersion(string absoluteFilePath)
        {
            // Tries the schema of each needed step's source version in list order and returns the
            // first that validates. Returns null when none validates, which includes a missing
            // file or a missing schema.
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
