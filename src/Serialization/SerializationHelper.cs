using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;

using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ModelDesk.PlotManager.Adapter;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ModelDesk.PlotManager.Measurements;

namespace torneTec.ModelDesk.PlotManager.Serialization
{
    /// <summary>
    /// This class helps to parse xml plotter layout configurations to the model desk
    /// and back (model desk to xml), which matches the xsd.
    /// </summary>
    public partial class SerializationHelper : ISerializationHelper, IDisposable

    {
        /// <summary>
        /// check variable, if xml layout file was valid due xsd
        /// </summary>
        private bool checkOK = false;

        /// <summary>
        /// An instance of the ProfileAdapter that is used to access application profiles.
        /// </summary>
        private ProfileAdapter profileAdapter = null;

        /// <summary>
        /// This is the constructor of the SerializationHelper class.
        /// </summary>
        /// <param name="mdldProjectManagerAdapter">An instance of the IMDLDProjectManagerAdapter used to access and interact with project managers.</param>
        /// <param name="profileAdapter">An instance of the ProfileAdapter used to access application profiles.</param>
        public SerializationHelper(IMDLDProjectManagerAdapter mdldProjectManagerAdapter,
            ProfileAdapter profileAdapter)
        {
            this.mdldProjectManagerAdapter = mdldProjectManagerAdapter;
            this.profileAdapter = profileAdapter;
        }

        /// <summary>
        /// This property should find out if a done XSD Check was OK.
        /// </summary>
        public bool WasXSDCheckOk { get { return checkOK; } }

        /// <summary>
        /// Method to generate a file name without an extension.
        /// </summary>
        /// <param name="selectedFile">The name of the selected file.</param>
        /// <param name="fileType">The type of the file (enumeration value).</param>
        /// <param name="absoluteFilePath">A Boolean value indicating whether the file path is absolute or relative.</param>
        /// <returns>A string containing the file name without an extension.</returns>
        public string FileNameWithOutExtension(string selectedFile, FileTypes fileType, bool absoluteFilePath)
        {
            // The extension is stripped from the pool-relative name, so a null result from that
            // step (null input, missing pool path, or a relative name without a backslash) or an
            // empty one (a path not longer than the pool path) is passed straight through.
            String selectedFileTmp = FileNameWithExtension(selectedFile, fileType, absoluteFilePath);

            if (string.IsNullOrEmpty(selectedFileTmp))
            {
                return selectedFileTmp;
            }

            int index = 0;
            // Only the extension that belongs to the file type is removed; a name with any other
            // extension comes back unchanged, and unknown file types are never stripped.
            if (fileType == FileTypes.Layout)
            {
                // Check the extension of the layout file
                if (this.CheckExtension(selectedFileTmp, ".lay"))
                {
                    // For "Rule1.xml" the index is 9 - 4 = 5, which leaves "Rule1".
                    index = selectedFileTmp.Length - ".lay".Length;
                    selectedFileTmp = selectedFileTmp.Substring(0, index);
                }
            }
            else if (fileType == FileTypes.Configuration)
            {
                if (this.CheckExtension(selectedFileTmp, ".xml"))
                {
                    index = selectedFileTmp.Length - ".xml".Length;
                    selectedFileTmp = selectedFileTmp.Substring(0, index);
                }
            }
            else if (fileType == FileTypes.Measurement)
            {
                if (this.CheckExtension(selectedFileTmp, ".mat"))
                {
                    index = selectedFileTmp.Length - ".mat".Length;
                    selectedFileTmp = selectedFileTmp.Substring(0, index);
                }
            }
            else if (fileType == FileTypes.StartTrigger || fileType == FileTypes.StopTrigger)
            {
                if (this.CheckExtension(selectedFileTmp, ".xml"))
                {
                    index = selectedFileTmp.Length - ".xml".Length;
                    selectedFileTmp = selectedFileTmp.Substring(0, index);
                }
            }

            return selectedFileTmp;
        }

        /// <summary>
        /// Method to get the file name with its extension, relative to the pool folder of the file type.
        /// </summary>
        /// <param name="selectedFile">The selected file name.</param>
        /// <param name="fileType">The type of the file.</param>
        /// <param name="absoluteFilePath">A boolean indicating whether the file path should be absolute.</param>
        /// <returns>The file name with its extension.</returns>
        public string FileNameWithExtension(string selectedFile, FileTypes fileType, bool absoluteFilePath)
        {
            if (selectedFile == null)
            {
                return null;
            }

            // An empty string is returned when the selected file is shorter than the pool path,
            // which is different from the null returned for a bad input.
            string retValue = string.Empty;
            string filePath = string.Empty;
            if (absoluteFilePath)
            {
                // Create Path to the Pool of all Plotter Layouts
                // This will always be Plotter Layouts independent from Layouts
                filePath = this.GenerateAbsoluteFilePath(fileType, string.Empty, string.Empty, ScopeType.Session);
            }
            else
            {
                // relative path definition contains the '\' operator
                if (selectedFile.Split('\\').Length > 1)
                {
                    filePath = this.GenerateRelativeFilePath(fileType, string.Empty, string.Empty);
                }
                else
                {
                    // has not our expected format
                    return null;
                }
            }

            // Check for this absolute Path
            if (filePath == string.Empty || filePath == null)
            {
                return null;
            }

            // The pool prefix is cut by length only and is never compared with the start of the
            // path. The empty file name gives the prefix a trailing backslash, so the remainder
            // starts with the file name itself.
            if (selectedFile.Length >= filePath.Length)
            {
                // For a 40-character path under a 30-character pool prefix, the remainder is the
                // last 10 characters.
                int index = selectedFile.Length - filePath.Length;
                // Show only the name of the included Layout
                retValue = selectedFile.Substring(filePath.Length, index);
            }
            return retValue;
        }

        /// <summary>
        /// Method to generate the file path relative to the storage folder.
        /// </summary>
        /// <param name="fileType">The type of the file.</param>
        /// <param name="fileName">The name of the file.</param>
        /// <param name="extension">The file extension.</param>
        /// <returns>The generated relative file path.</returns>
        public string GenerateRelativeFilePath(FileTypes fileType, string fileName, string extension)
        {
            StringBuilder stringBuilder = new StringBuilder();

            // Can be true for GetAbsolutePath method to get access only to the simulation measurement folder.
            if (extension == null)
            {
                extension = string.Empty;
            }

            // File types without a case here add no pool folder, and the result starts with the
            // separator or the file name.
            switch (fileType)
            {
                case FileTypes.Layout:
                case FileTypes.LayoutNew:
                case FileTypes.PlotManager_Connection:
                    stringBuilder.Append(Properties.Resources.IDS_DIR_POOL_LAYOUTS);
                    break;
                case FileTypes.Configuration:
                    stringBuilder.Append(Properties.Resources.IDS_DIR_POOL_CONFIGURATIONS);
                    break;
                case FileTypes.Measurement:
                    stringBuilder.Append(Properties.Resources.IDS_DIR_POOL_MEASUREMENT);
                    break;
                case FileTypes.StartTrigger:
                    stringBuilder.Append(Properties.Resources.IDS_DIR_POOL_TRIGGER);
                    stringBuilder.Append("\\");
                    stringBuilder.Append(Properties.Resources.IDS_DIR_POOL_START_TRIGGER);
                    break;
                case FileTypes.StopTrigger:
                    stringBuilder.Append(Properties.Resources.IDS_DIR_POOL_TRIGGER);
                    stringBuilder.Append("\\");
                    stringBuilder.Append(Properties.Resources.IDS_DIR_POOL_STOP_TRIGGER);
                    break;
            }

            // Done if no File Name wanted
            if (fileName == null)
            {
                return stringBuilder.ToString();
            }

            stringBuilder.Append("\\");
            if (fileName == string.Empty)
            {
                return stringBuilder.ToString();
            }

            stringBuilder.Append(fileName);
            if (extension != string.Empty)
            {
                stringBuilder.Append(extension);
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Method to generate the absolute file path based on the provided parameters.
        /// </summary>
        /// <param name="fileType">Specifies the type of file.</param>
        /// <param name="fileName">The name of the file.</param>
        /// <param name="extension">The file extension.</param>
        /// <param name="scope">The scope of the file.</param>
        /// <returns>The absolute file path generated from the provided parameters.</returns>
        public string GenerateAbsoluteFilePath(FileTypes fileType, string fileName, string extension, ScopeType scope)
        {
            StringBuilder strBld = new StringBuilder();

            // Can be true for GetAbsolutePath method to get access only to the simulation measurement folder.
            if (extension == null)
            {
                extension = string.Empty;
            }

            // The extension is also passed to the storage lookup, not just appended to the file
            // name.
            string mdPath = mdldProjectManagerAdapter.GetStoragePath(ExperimentContentType.Data, scope, extension);
            string relativePath = this.GenerateRelativeFilePath(fileType, fileName, extension);

            // Storage path, backslash and relative pool path are joined in that order. Changing
            // the separator or the order changes every name derived by cutting prefixes.
            strBld.Append(mdPath);
            strBld.Append("\\");
            strBld.Append(relativePath);

            return strBld.ToString();
        }

        /// <summary>
        /// Method to check, if file is correct extension
        /// </summary>
        /// <param name="fileName">name of the file under check</param>
        /// <param name="extension">file extension</param>
        /// <returns><c>true</c> if is a correct file extesion</returns>
        public bool CheckExtension(String fileName, String extension)
        {
            bool back = false;

            System.IO.FileInfo fileInfo = new System.IO.FileInfo(fileName);

            // The comparison is ordinal and case-sensitive, so ".XML" does not match ".xml". The
            // extension must include the leading dot.
            if (fileInfo.Extension == extension)
            {
                back = true;
            }
            else if (fileInfo.Extension == string.Empty)
            {
                return false;
            }
            return back;
        }

        /// <summary>
        /// This method checks if a given XML file is valid according to a provided XSD file.
        /// </summary>
        /// <param name="xmlFile">The absolute path of the XML file.</param>
        /// <param name="xsdFile">The name of the XSD file.</param>
        /// <returns>An XmlDocument representing the XML file if the XSD validation is successful; otherwise, null.</returns>
        public XmlDocument CheckXMLWithXSD(String xmlFile, String xsdFile)
        {
            XmlDocument retValue = null;
            // The flag is cleared first, so an early return always leaves WasXSDCheckOk false.
            this.checkOK = false;

            if ((xmlFile == null) || (xsdFile == null))
            {
                return retValue;
            }

            // Only the XML path is trimmed; an XSD name made of blanks passes this check.
            if (xmlFile.Trim() == string.Empty || xsdFile == string.Empty)
            {
                return retValue;
            }
            // Without a profile adapter the method returns null and the flag stays false.
            if (this.profileAdapter != null)
            {
                String xsdPath = profileAdapter.GetXSDFilePath();

                if (xsdPath == null)
                {
                    return retValue;
                }

                // The schema is looked up by name inside the profile's XSD folder.
                FileInfo fiXSDTemplate = new FileInfo(xsdPath + "\\" + xsdFile);

                if (!File.Exists(xmlFile) || !fiXSDTemplate.Exists)
                {
                    return retValue;
                }

                XmlValidatingReader reader = null;

                // get the document
                XmlTextReader textReader = new XmlTextReader(File.OpenRead(xmlFile));
                // DTDs are refused before validation, so a document with a DOCTYPE fails to load.
                textReader.DtdProcessing = DtdProcessing.Prohibit;
                reader = new XmlValidatingReader(textReader);

                // Add the schema
                reader.Schemas.Add(null, fiXSDTemplate.FullName);
                reader.ValidationType = ValidationType.Schema;
                // Schema errors reach this handler instead of being thrown, and it clears the
                // flag. Callers must therefore check WasXSDCheckOk as well as the returned
                // document.
                reader.ValidationEventHandler += new ValidationEventHandler(ValidationEventHandler);

                // process the document
                retValue = new XmlDocument();
                try
                {
                    // The flag is set before loading so that only validation events or exceptions
                    // can clear it.
                    this.checkOK = true;
                    retValue.Load(reader);
                }
                catch
                {
                    this.checkOK = false;
                }
                finally
                {
                    reader.Close();
                }
            }
            return retValue;
        }

        /// <summary>
        /// Method to handle validation event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args">validation exception informations</param>
        private void ValidationEventHandler(Object sender, ValidationEventArgs args)
        {
            // Any validation event, warnings included, marks the check as failed.
            this.checkOK = false;
        }

        /// <summary>
        /// Method to dispose the serialization helper.
        /// </summary>
        public void Dispose()
        {
            // Only the references are dropped, so any later call that needs the adapters fails.
            this.profileAdapter = null;
            this.mdldProjectManagerAdapter = null;
        }
    }
}
