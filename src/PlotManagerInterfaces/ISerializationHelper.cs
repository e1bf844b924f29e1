/*
 * Declares path and file helpers for serialization. It builds relative or absolute paths for a
 * FileTypes kind, with an optional extension and ScopeType, appends extensions, and checks an
 * extension. It also validates an XML file against an XSD schema.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface ISerializationHelper
  {
    string GenerateRelativeFilePath(torneTec.ModelDesk.PlotManagerInterfaces.FileTypes fileType, string fileName);
    string FileNameWithExtension(string selectedFile, torneTec.ModelDesk.PlotManagerInterfaces.FileTypes fileType);
    /// <summary>
    /// Returns the loaded XmlDocument, while the check result is exposed separately through
    /// WasXSDCheckOk.
    /// </summary>
    System.Xml.XmlDocument CheckXMLWithXSD(string xmlFile, string xsdFile);
    void Dispose();
    string GenerateRelativeFilePath(torneTec.ModelDesk.PlotManagerInterfaces.FileTypes fileType, string fileName, string extension);
    bool WasXSDCheckOk { get; }
    string FileNameWithExtension(string selectedFile, torneTec.ModelDesk.PlotManagerInterfaces.FileTypes fileType, bool absoluteFilePath);
    /// <summary>
    /// The only overload that takes a ScopeType; the shorter ones leave out the scope, and the
    /// shortest also leaves out the extension.
    /// </summary>
    string GenerateAbsoluteFilePath(torneTec.ModelDesk.PlotManagerInterfaces.FileTypes fileTypes, string fileName, string extension, torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ScopeType scope);
    string GenerateAbsoluteFilePath(torneTec.ModelDesk.PlotManagerInterfaces.FileTypes fileType, string fileName, string extension);
    string GenerateAbsoluteFilePath(torneTec.ModelDesk.PlotManagerInterfaces.FileTypes fileType, string fileName);
    bool CheckExtension(string fileName, string extension);
  }
}
