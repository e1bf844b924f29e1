namespace torneTec.ModelDesk.PlotManager
{
    using System;
    using System.IO;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Xsl;
    using System.Xml.XPath;
    using torneTec.ModelDesk.BaseLibraries.FrameSupport;
    using ProjectMigrationInterfacesLib;
    using ProjectMigrationSupportLib;

    public abstract class BaseXmlMigrator : BaseMigrator
    {
        private int _errorCounter;
        protected string FolderName { get; set; }

        protected string GetXslPath(IDsVersion sourceVersion)
        {
            var productRoot = ServiceProviderAdapter.EnvironmentAccessor.ProductRoot;
            // For example, for source version 4.5 and folder Trigger this resolves to
            // <root>/<component>/MigrationInformation/XSL/Trigger/4.5.xsl.
            return Path.Combine(productRoot, Properties.Resources.ComponentName, "MigrationInformation", "XSL", FolderName, sourceVersion.VersionString + ".xsl");
        }

        protected string GetXsdPath(IDsVersion sourceVersion)
        {
            var productRoot = ServiceProviderAdapter.EnvironmentAccessor.ProductRoot;
            return Path.Combine(productRoot, Properties.Resources.ComponentName, "MigrationInformation", "XSD", FolderName, sourceVersion.VersionString + ".xsd");
        }

        protected string GetCurrentXsdPath()
        {
            // The current schema sits directly under the component folder, named after FolderName.
            return Path.Combine(ServiceProviderAdapter.EnvironmentAccessor.ProductRoot, Properties.Resources.ComponentName, FolderName + ".xsd");
        }

        public override bool IsMigrationNeccessaryInGeneral(string absoluteFilePath)
        {
            string currentXsd = GetCurrentXsdPath();
            // A file that is missing, unreadable or invalid counts as needing migration.
            if (ValidateXmlWithXsd(absoluteFilePath, currentXsd))
            {
                return false;
            }

            return true;
        }

        protected bool MigrateXmlWithXsl(string absoluteXmlFilePath, string absoluteXslFilePath)
        {
            bool success = false;

            if (File.Exists(absoluteXmlFilePath) && File.Exists(absoluteXslFilePath))
            {
                var xslTransform = new XslCompiledTransform();
                // The source is fully loaded before the same path is written again, so this order
                // is required.
                var xPathDocument = new XPathDocument(absoluteXmlFilePath);

                //Compile Xsl
                xslTransform.Load(absoluteXslFilePath);

                XmlWriterSettings settings = new XmlWriterSettings
                {
                    Indent = true,
                    IndentChars = "\t"
                };

                try
                {
                    // The transform writes into memory first and the file is overwritten only after it
                    // succeeded, so a transform that fails partway leaves the file as it was; only an
                    // UnauthorizedAccessException (a read-only file) is turned into false.
                    var output = new MemoryStream();
                    using (XmlWriter writer = XmlWriter.Create(output, settings))
                    {

                        xslTransform.Transform(xPathDocument, null, writer);
                    }
                    File.WriteAllBytes(absoluteXmlFilePath, output.ToArray());
                }
                catch (UnauthorizedAccessException)
                {
                    //File.WriteAllBytes throws UnauthorizedAccessException when the file is readonly.
                    return false;
                }

                success = true;
            }

            return success;
        }

        protected bool ValidateXmlWithXsd(string absoluteXmlFilePath, string absoluteXsdFilePath)
        {
            // Check if the files exist
            if (!File.Exists(absoluteXmlFilePath) || !File.Exists(absoluteXsdFilePath))
            {
                return false;
            }

            // The counter is an instance field, so concurrent validations on one migrator
            // interfere with each other.
            _errorCounter = 0;

            var readerSettings = new XmlReaderSettings();
            try
            {
                // The empty namespace means only documents without a target namespace match this
                // schema.
                readerSettings.Schemas.Add(string.Empty, absoluteXsdFilePath);
                readerSettings.ValidationFlags = XmlSchemaValidationFlags.ReportValidationWarnings;
                readerSettings.ValidationType = ValidationType.Schema;
                readerSettings.ValidationEventHandler += ValidationEventHandler;
            }
            catch
            {
                //Error while loading Schema ( Attention! this could never work)
                return false;
            }

            //Validate xml using Xsd
            XmlReader xmlReader = XmlReader.Create(absoluteXmlFilePath, readerSettings);

            // Reading the whole document is what drives validation; the validation events
            // increment the counter.
            while (true)
            {
                //Check if xml elements can be read
                try
                {
                    if (!xmlReader.Read())
                    {
                        break;
                    }
                }
                catch
                {
                    //Xml could not be read ( maybee it is corrupt)
                    xmlReader.Close();
                    return false;
                }
            }

            xmlReader.Close();
            readerSettings.ValidationEventHandler -= ValidationEventHandler;

            //After validation the error counter will be zero if it is considered to be fine
            return _errorCounter == 0;
        }

        private void ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            // Warnings count as failures too, so a file passes only with no events at all.
            if (e.Severity == XmlSeverityType.Warning)
            {
                _errorCounter++;
            }
            else if (e.Severity == XmlSeverityType.Error)
            {
                _errorCounter++;
            }
        }
    }
}
