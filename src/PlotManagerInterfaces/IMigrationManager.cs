/*
 * Declares checks for whether project data needs migration, made against a source version, a set
 * of version steps, or one file given by content type and full name. It also declares migration of
 * everything from a given version, and of one converted file, to the current version.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface IMigrationManager
  {
    bool IsMigrationNeccessary(ProjectMigrationInterfacesLib.IDsVersion sourceVersion);
    bool IsMigrationNeccessaryForFile(torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ExperimentContentType item, string fullName);
    bool IsMigrationNeccessaryInGeneral(ProjectMigrationInterfacesLib.IDsVersionSteps versionSteps);
    bool MigrateAllFromSpecificVersion(ProjectMigrationInterfacesLib.IDsMigrationSupportInfo info);
    bool MigrateToCurrentVersion(torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ExperimentContentType contentType, string convertedFilePath);
  }
}
