// Stand-in for the host program's parametrization (MDLDParameterizationInternalLib): its component holds the active
// model configuration (platform, model or application file, model-structure file, MATLAB settings) and the MATLAB
// installation to connect to, as the host sets them; the example and the tests do the host's part.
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

  /// <summary>
  /// The host's parametrization component (reached through <c>ComponentsCollectionAdapter.GetInterface</c>).
  /// </summary>
  public class MDLDParameterization : _MDLDParameterization, IDSParameterization, IDSMatlabAccess
  {
    /// <summary>The active model's configuration; null while no model is active.</summary>
    public ModelConfigurationInfo ActiveModelConfiguration { get; set; }

    /// <summary>The root folder of the MATLAB installation to connect to.</summary>
    public string MatlabInstallationRoot { get; set; } = string.Empty;

    public IDSParameterization Parameterization { get { return this; } }

    public IDSMatlabAccess MatlabAccess { get { return this; } }

    public ModelConfigurationInfo GetActiveModelConfigurationInfo() { return ActiveModelConfiguration; }

    public void GetMatlabToConnectTo(out string matlabInstallationRoot, out int processIdOfMatlab)
    {
      matlabInstallationRoot = MatlabInstallationRoot;
      processIdOfMatlab = 0;
    }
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
    public ModelTopology ModelTopology { get; set; }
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
