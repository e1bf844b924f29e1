// Stand-in for the host program's MDLDParameterizationInternalLib (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace MDLDParameterizationInternalLib
{
  public interface IDSMatlabAccess
  {
    void GetMatlabToConnectTo(out string matlabInstallationRoot, out int processIdOfMatlab);
  }

  public interface IDSParameterization
  {
    MDLDParameterizationInternalLib.ModelConfigurationInfo GetActiveModelConfigurationInfo();
    IDSMatlabAccess MatlabAccess { get; }
  }

  public interface _MDLDParameterization
  {
    MDLDParameterizationInternalLib.IDSParameterization Parameterization { get; }
  }

  /// <summary>The platform of the active model configuration.</summary>
  public enum PlatformConstants
  {
    pcUndefinedPlatform = 0,
    /// <summary>Simulink on the PC, through MATLAB.</summary>
    pcSimulink = 1,
    /// <summary>PHS hardware.</summary>
    pcHardware = 2,
    /// <summary>SCALEXIO, through the platform access.</summary>
    pcPlatformAccess = 3,
    pcVEOS = 4
  }

  public class ModelConfigurationInfo
  {
    public MDLDParameterizationInternalLib.PlatformConstants ActivePlatform { get; set; }
    public string ActualModelStructureFile { get; set; }
    public string MATLABWorkingDirectory { get; set; }
    public string ModelInitializationCommand { get; set; }
    public string ModelPath { get; set; }
    public ModelTopology ModelTopology { get; }
    public PlatformAccessLib.PlatformInfo PlatformInfoPHS { get; set; }
    public PlatformAccessLib.PlatformInfo PlatformInfoSCALEXIO { get; set; }
    public PlatformAccessLib.PlatformInfo PlatformInfoVEOS { get; set; }
    public string SDFPathPHS { get; set; }
    public string SDFPathSCALEXIO { get; set; }
    public string SDFPathVEOS { get; set; }
  }

  /// <summary>The processor topology of the active model configuration.</summary>
  public enum ModelTopology
  {
    mtoUndefined = 0,
    mtoSinlgeProcessor = 1,
    mtoMultiProcessor = 2
  }
}
