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

  public enum PlatformConstants
  {
    pcHardware,
    pcPlatformAccess,
    pcSimulink,
    pcUndefinedPlatform,
    pcVEOS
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

  public enum ModelTopology
  {
    mtoMultiProcessor,
    mtoSinlgeProcessor,
    mtoUndefined
  }
}
