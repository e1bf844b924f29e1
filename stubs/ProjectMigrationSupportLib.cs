// Stand-in for the host program's ProjectMigrationSupportLib: the migration framework's data classes
// (status and step info, version numbers, version steps, the step info handed to a component, the
// product's version history).
using System;
using System.Collections;
using System.Collections.Generic;
using ProjectMigrationInterfacesLib;

namespace ProjectMigrationSupportLib
{
  public class MigrationStatusInfo : IDsMigrationStatusInfo
  {
    public bool MigrationRequired { get; set; }
    public bool ReadyForMigration { get; set; }
  }

  public class MigrationStepInfo : IDsMigrationStepInfo
  {
  }

  /// <summary>
  /// A product version such as "4.5"; versions compare by their numeric parts.
  /// </summary>
  public class VersionNumber : IDsVersion
  {
    public void _VtblGap1_9() { }
    public void _VtblGap2_2() { }
    public string VersionString { get; set; }

    public bool Equals(IDsVersion pOther) { return pOther != null && Compare(pOther) == 0; }
    public bool IsLessThan(IDsVersion pOther) { return Compare(pOther) < 0; }

    private int Compare(IDsVersion other) { return new Version(VersionString).CompareTo(new Version(other.VersionString)); }
  }

  /// <summary>
  /// One step of the product's version history, from one version to the next.
  /// </summary>
  public class VersionStep : IDsVersionStep
  {
    public VersionStep(string source, string target)
    {
      SourceVersion = new VersionNumber { VersionString = source };
      TargetVersion = new VersionNumber { VersionString = target };
    }

    public IDsVersion SourceVersion { get; set; }
    public IDsVersion TargetVersion { get; set; }
  }

  /// <summary>
  /// The version steps of a migration, oldest first.
  /// </summary>
  public class VersionSteps : List<IDsVersionStep>, IDsVersionSteps
  {
    public IDsVersionStep Item(int Index) { return this[Index]; }
    IEnumerator IDsVersionSteps.GetEnumerator() { return GetEnumerator(); }
  }

  /// <summary>
  /// What the host hands a component for one migration step: the step and the log file.
  /// </summary>
  public class MigrationSupportInfo : IDsMigrationSupportInfo
  {
    public void _VtblGap1_4() { }
    public IDsVersionStep VersionStep { get; set; }
    public string LogFilePath { get; set; }
  }

  /// <summary>
  /// The product's version history, which the host offers to its components.
  /// </summary>
  public class ProductInfo : IDsProductInfo
  {
    public IDsVersionSteps ProductVersionHistory { get; set; }
  }
}
