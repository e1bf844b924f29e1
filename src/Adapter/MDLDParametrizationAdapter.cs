/*
 * Exposes the active model configuration of the project's parametrization component to the plot
 * manager as paths, a platform, a model type and a topology, and copies them onto a simulation
 * model. Nearly every member starts from the private ConfigInfo property, which fetches the
 * configuration again on each access and yields null when it can't be read. Callers then get an
 * empty string or an undefined value rather than an exception. ActivePlatform drives
 * ModelFilePath, IsModelActive, ActiveSimulationModelType and UpdateSimulationModel, so its
 * platform remapping decides which paths and platform info are used. Failures in
 * UpdateSimulationModel and MatlabInstallationRoot go to the message wrapper instead of being
 * thrown.
 */
using MDLDParameterizationInternalLib;
using PlatformAccessLib;
using System;

namespace torneTec.ModelDesk.PlotManager.Adapter
{
    using IO = System.IO;

    public class MDLDParametrizationAdapter : torneTec.ModelDesk.PlotManagerInterfaces.IMDLDParametrizationAdapter, IDisposable
    {
        /// <summary>
        /// Receives the exception reports from UpdateSimulationModel and MatlabInstallationRoot.
        /// Dispose sets it to null.
        /// </summary>
        private PlotManagerInterfaces.IMessageWrapperExt messageWrapper;
        /// <summary>
        /// Only the MeasurementManager setter writes this field, and Dispose clears it.
        /// </summary>
        private PlotManagerInterfaces.IMeasurementManager measurementManager;

        public MDLDParametrizationAdapter(PlotManagerInterfaces.IMessageWrapperExt messageWrapper)
        {
            this.messageWrapper = messageWrapper;
        }

        /// <summary>
        /// Gives an empty string, not null, when no configuration is available.
        /// </summary>
        public string ModelStructureFilePath
        {
            get
            {
                var configInfo = this.ConfigInfo;
                if (configInfo != null)
                {
                    return configInfo.ActualModelStructureFile;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// The name is the file name without directory or extension, so "models/car.sdf" gives
        /// "car". An empty ModelFilePath gives an empty name.
        /// </summary>
        public string ModelName => IO.Path.GetFileNameWithoutExtension(this.ModelFilePath);

        /// <summary>
        /// Starts from the platform stored in the configuration. For pcHardware, pcPlatformAccess
        /// and pcVEOS it then overrides that value with the kind of the matching platform info. For
        /// example, a stored pcPlatformAccess whose info has kind pfkVEOS yields pcVEOS, and a kind
        /// of pfkUndefined yields pcUndefinedPlatform. pcSimulink, or a null platform info, keeps
        /// the stored value. With no configuration the result is pcUndefinedPlatform.
        /// </summary>
        public MDLDParameterizationInternalLib.PlatformConstants ActivePlatform
        {
            get
            {
                MDLDParameterizationInternalLib.PlatformConstants activePlatform = MDLDParameterizationInternalLib.PlatformConstants.pcUndefinedPlatform;
                MDLDParameterizationInternalLib.ModelConfigurationInfo configInfo = this.ConfigInfo;
                if (configInfo != null)
                {
                    activePlatform = this.ConfigInfo.ActivePlatform;

                    PlatformAccessLib.PlatformInfo platformInfo = null;
                    switch (activePlatform)
                    {
                        case MDLDParameterizationInternalLib.PlatformConstants.pcHardware:
                            platformInfo = this.ConfigInfo.PlatformInfoPHS;
                            break;
                        case MDLDParameterizationInternalLib.PlatformConstants.pcPlatformAccess:
                            platformInfo = this.ConfigInfo.PlatformInfoSCALEXIO;
                            break;
                        case MDLDParameterizationInternalLib.PlatformConstants.pcVEOS:
                            platformInfo = this.ConfigInfo.PlatformInfoVEOS;
                            break;
                        default:
                            break;
                    }

                    // The platform kind of the info wins over the stored selection whenever an
                    // info object exists.
                    if (platformInfo != null)
                    {
                        switch (platformInfo.PlatformKind)
                        {
                            case DsEPlatformKind.pfkPrototyping:
                                activePlatform = MDLDParameterizationInternalLib.PlatformConstants.pcHardware;
                                break;
                            case DsEPlatformKind.pfkSMART:
                                activePlatform = MDLDParameterizationInternalLib.PlatformConstants.pcPlatformAccess;
                                break;
                            case DsEPlatformKind.pfkVEOS:
                                activePlatform = MDLDParameterizationInternalLib.PlatformConstants.pcVEOS;
                                break;
                            case DsEPlatformKind.pfkUndefined:
                            default:
                                activePlatform = MDLDParameterizationInternalLib.PlatformConstants.pcUndefinedPlatform;
                                break;
                        }
                    }
                }

                return activePlatform;
            }
        }

        /// <summary>
        /// Chooses the path by the remapped ActivePlatform, not by the stored one. A stored pcVEOS
        /// whose info has kind pfkPrototyping therefore returns SDFPathPHS. An unknown or undefined
        /// platform leaves the path empty.
        /// </summary>
        public string ModelFilePath
        {
            get
            {
                string modelFilePath = string.Empty;
                MDLDParameterizationInternalLib.ModelConfigurationInfo configInfo = this.ConfigInfo;
                if (configInfo != null)
                {
                    // Reading ActivePlatform fetches the configuration again, so the platform and
                    // the paths come from separate reads.
                    switch (this.ActivePlatform)
                    {
                        case MDLDParameterizationInternalLib.PlatformConstants.pcSimulink:
                            modelFilePath = this.ConfigInfo.ModelPath;
                            break;
                        case MDLDParameterizationInternalLib.PlatformConstants.pcHardware:
                            modelFilePath = this.ConfigInfo.SDFPathPHS;
                            break;
                        case MDLDParameterizationInternalLib.PlatformConstants.pcPlatformAccess:
                            modelFilePath = this.ConfigInfo.SDFPathSCALEXIO;
                            break;
                        case MDLDParameterizationInternalLib.PlatformConstants.pcVEOS:
                            modelFilePath = this.ConfigInfo.SDFPathVEOS;
                            break;
                        default:
                            break;
                    }
                }

                return modelFilePath;
            }
        }

        /// <summary>
        /// Gives an empty string when no configuration is available. Only the pcSimulink branch of
        /// UpdateSimulationModel uses it.
        /// </summary>
        public string MatlabWorkingDirectory
        {
            get
            {
                MDLDParameterizationInternalLib.ModelConfigurationInfo configInfo = this.ConfigInfo;
                if (configInfo != null)
                {
                    return this.ConfigInfo.MATLABWorkingDirectory;
                }

                return string.Empty;
            }
        }

        public string ModelInitializationCommand
        {
            get
            {
                MDLDParameterizationInternalLib.ModelConfigurationInfo configInfo = this.ConfigInfo;
                if (configInfo != null)
                {
                    return this.ConfigInfo.ModelInitializationCommand;
                }

                return string.Empty;
            }
        }

        public void DownloadApplication()
        {
        }

        /// <summary>
        /// Returns true for every platform except pcUndefinedPlatform, pcSimulink included. It
        /// returns false when the configuration can't be read, because ActivePlatform then stays
        /// undefined.
        /// </summary>
        public bool IsModelActive()
        {
            var activePlatform = this.ActivePlatform;
            if (activePlatform == MDLDParameterizationInternalLib.PlatformConstants.pcUndefinedPlatform)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies the settings of the active platform onto a model that the caller creates. For
        /// pcSimulink these are the path, working directory and initialization command. For the
        /// three remaining platforms they are the path and that platform's info. Returns false for
        /// an undefined platform or on any exception.
        /// </summary>
        public bool UpdateSimulationModel(PlotManagerInterfaces.ISimulationModel model)
        {
            try
            {
                // Each case reads ActivePlatform, ModelFilePath and ConfigInfo separately, so each
                // of them performs its own configuration fetch.
                switch (this.ActivePlatform)
                {
                    case MDLDParameterizationInternalLib.PlatformConstants.pcSimulink:
                        // A model that doesn't implement the cast interface makes the cast null.
                        // The assignment below then throws, and the catch reports it and returns
                        // false.
                        var simulinkModel = model as PlotManagerInterfaces.ISimulationModelSimulink;
                        simulinkModel.FullPath = this.ModelFilePath;
                        simulinkModel.WorkingDirectory = this.MatlabWorkingDirectory;
                        simulinkModel.InitializationCommand = this.ModelInitializationCommand;
                        break;
                    case MDLDParameterizationInternalLib.PlatformConstants.pcHardware:
                        var phsModel = model as PlotManagerInterfaces.ISimulationModelHardware;
                        phsModel.FullPath = this.ModelFilePath;
                        // Platform info is taken for the remapped platform, so it agrees with the
                        // SDF path chosen by ModelFilePath.
                        phsModel.PlatformInfo = this.ConfigInfo.PlatformInfoPHS;
                        break;
                    case MDLDParameterizationInternalLib.PlatformConstants.pcPlatformAccess:
                        var scaleXIOModel = model as PlotManagerInterfaces.ISimulationModelHardware;
                        scaleXIOModel.FullPath = this.ModelFilePath;
                        scaleXIOModel.PlatformInfo = this.ConfigInfo.PlatformInfoSCALEXIO;
                        break;
                    case MDLDParameterizationInternalLib.PlatformConstants.pcVEOS:
                        var veosModel = model as PlotManagerInterfaces.ISimulationModelHardware;
                        veosModel.FullPath = this.ModelFilePath;
                        veosModel.PlatformInfo = this.ConfigInfo.PlatformInfoVEOS;
                        break;
                    case MDLDParameterizationInternalLib.PlatformConstants.pcUndefinedPlatform:
                    default:
                        return false;
                }
            }
            catch (Exception ex)
            {
                // The report carries the exception's full type name, its source and its message.
                this.messageWrapper.Submit(new ModelDesk.PlotManager.Messages.IDS_INTERNAL_EXCEPTION(ex.GetType().FullName, ex.Source, ex.Message));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Maps pcSimulink to smtMAT_File and the three remaining platforms to smtMachineQuery.
        /// Anything else, including a configuration that can't be read, gives smtUndefined.
        /// </summary>
        public PlotManagerInterfaces.SimulationModelType ActiveSimulationModelType
        {
            get
            {
                switch (this.ActivePlatform)
                {
                    case MDLDParameterizationInternalLib.PlatformConstants.pcSimulink:
                        return PlotManagerInterfaces.SimulationModelType.smtMAT_File;
                    case MDLDParameterizationInternalLib.PlatformConstants.pcHardware:
                    case MDLDParameterizationInternalLib.PlatformConstants.pcPlatformAccess:
                    case MDLDParameterizationInternalLib.PlatformConstants.pcVEOS:
                        return PlotManagerInterfaces.SimulationModelType.smtMachineQuery;
                    default:
                        return PlotManagerInterfaces.SimulationModelType.smtUndefined;
                }
            }
        }

        /// <summary>
        /// Write-only; the value is kept until Dispose.
        /// </summary>
        public PlotManagerInterfaces.IMeasurementManager MeasurementManager
        {
            set
            {
                this.measurementManager = value;
            }
        }

        /// <summary>
        /// mtoUndefined and any unlisted topology both fall through to mttUndefined, which is also
        /// the result without a configuration.
        /// </summary>
        public PlotManagerInterfaces.ModelTopologyType ModelTopologyType
        {
            get
            {
                var modelTopologyType = PlotManagerInterfaces.ModelTopologyType.mttUndefined;
                var configInfo = this.ConfigInfo;
                if (configInfo != null)
                {
                    switch (configInfo.ModelTopology)
                    {
                        case MDLDParameterizationInternalLib.ModelTopology.mtoUndefined:
                        default:
                            break;
                        case MDLDParameterizationInternalLib.ModelTopology.mtoMultiProcessor:
                            modelTopologyType = PlotManagerInterfaces.ModelTopologyType.mttMultiProcessor;
                            break;
                        case MDLDParameterizationInternalLib.ModelTopology.mtoSinlgeProcessor:
                            modelTopologyType = PlotManagerInterfaces.ModelTopologyType.mttSingleProcessor;
                            break;
                    }
                }

                return modelTopologyType;
            }
        }

        /// <summary>
        /// Asks the parametrization interface's MATLAB access for the installation to connect to
        /// and discards the returned process id. Any exception, including a null parametrization
        /// interface, is reported through the message wrapper rather than thrown.
        /// </summary>
        public string MatlabInstallationRoot
        {
            get
            {
                var matlabInstallationRoot = string.Empty;
                try
                {
                    int processIdOfMatlab;
                    ComponentsCollectionAdapterExtensions.Instance.GetParametrizationInterface().MatlabAccess.GetMatlabToConnectTo(out matlabInstallationRoot, out processIdOfMatlab);
                }
                catch (Exception ex)
                {
                    // TargetSite can be null for some exceptions; the report then names no
                    // location.
                    this.messageWrapper.Submit(new ModelDesk.PlotManager.Messages.IDS_INTERNAL_EXCEPTION(ex.GetType().ToString(), ex.TargetSite?.ToString(), ex.Message));
                }

                // Normally empty after a reported failure.
                return matlabInstallationRoot;
            }
        }

        /// <summary>
        /// Returns null when the parametrization interface is missing or when reading the active
        /// configuration throws a COMException. Other exception types still propagate to the
        /// caller.
        /// </summary>
        private MDLDParameterizationInternalLib.ModelConfigurationInfo ConfigInfo
        {
            get
            {
                MDLDParameterizationInternalLib.ModelConfigurationInfo configInfo = null;
                // The interface is fetched once for the null check and again for the call, and
                // each fetch goes through the component collection.
                if (ComponentsCollectionAdapterExtensions.Instance.GetParametrizationInterface() != null)
                {
                    try
                    {
                        configInfo = ComponentsCollectionAdapterExtensions.Instance.GetParametrizationInterface().GetActiveModelConfigurationInfo();
                    }
                    catch (System.Runtime.InteropServices.COMException)
                    { }
                }

                return configInfo;
            }
        }

        /// <summary>
        /// Only drops the references; the objects themselves are not disposed here, since they are
        /// passed in from outside.
        /// </summary>
        public void Dispose()
        {
            this.measurementManager = null;
            this.messageWrapper = null;
        }
    }
}
