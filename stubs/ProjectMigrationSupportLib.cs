// Stand-in for the host program's ProjectMigrationSupportLib (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace ProjectMigrationSupportLib
{
  public class MigrationStatusInfo : ProjectMigrationInterfacesLib.IDsMigrationStatusInfo
  {
    public bool MigrationRequired { get; set; }
    public bool ReadyForMigration { get; set; }
  }

  public class MigrationStepInfo : ProjectMigrationInterfacesLib.IDsMigrationStepInfo
  {

  }

  public class VersionNumber : ProjectMigrationInterfacesLib.IDsVersion
  {
    public void _VtblGap1_9() { throw new System.NotImplementedException(); }
    public void _VtblGap2_2() { throw new System.NotImplementedException(); }
    public bool Equals(ProjectMigrationInterfacesLib.IDsVersion pOther) { throw new System.NotImplementedException(); }
    public bool IsLessThan(ProjectMigrationInterfacesLib.IDsVersion pOther) { throw new System.NotImplementedException(); }
    public string VersionString { get; set; }
  }
}
