namespace torneTec.ModelDesk.PlotManager.Model;

using System;
using torneTec.Common.MessageHandler;
using Measurements;
using Messages;
using PlatformAccessLib;
using PlotManagerInterfaces;

/// <summary>
/// Realtime model to observe and control super sim at runtime via <see cref="TimeLineVisualization"/>.
/// </summary>
public class RealtimeModel : DefaultModel, ISimulationModelHardware, ISimulationController, IDisposable, IDataAcquisition
{
    /// <summary>
    /// Contains da specific info.
    /// </summary>
    private RTDataAcquisition dataAcquisition;

    private IDsPlatformProvider platformProvider;

    private IDsPlatformInfo platformInfo;

    private IDsPlatformAccessor platformAccessor;

    /// <summary>
    /// Constructor for given <paramref name="messageWrapper"/> and <paramref name="measurementManager"/> and <paramref name="triggerManager"/>.
    /// </summary>
    /// <param name="messageWrapper"></param>
    /// <param name="measurementManager"></param>
    /// <param name="triggerManager"></param>
    public RealtimeModel(IMessageWrapperExt messageWrapper, IMeasurementManager measurementManager, ITriggerManager triggerManager)
        : base(messageWrapper, measurementManager, triggerManager)
    {
        dataAcquisition = new RTDataAcquisition(triggerManager, measurementManager, messageWrapper);
        dataAcquisition.DataAcquisitionError += RaiseDataAcquisitionError;

        var provider = new torneTec.Common.ServiceProvider.ServiceProvider();
        platformProvider = provider.GetService(typeof(IDsPlatformProvider).GUID) as IDsPlatformProvider;
    }

    /// <summary>
    /// Contains <see cref="SimulationModelType.RealTimeModel"/>.
    /// </summary>
    public override SimulationModelType ModelType => SimulationModelType.RealTimeModel;

    /// <summary>
    /// Starts sim by loading specified application.
    /// </summary>
    /// <param name="progressProvider">Parameters is not used by <see cref="RealtimeModel"/>.</param>
    /// <returns></returns>
    public override bool StartSimulation(torneTec.ModelDesk.BaseLibraries.FrameSupport.IProgressBarProvider progressProvider)
    {
        return Load();
    }

    /// <summary>
    /// Unloads application depending on sim app state.
    /// </summary>
    /// <returns></returns>
    public override bool StopSimulation()
    {
        // Stopping succeeds only if an accessor can be obtained and then redeemed; the application
        // itself is not unloaded here.
        return UpdatePlatformAccessor() && RedeemPlatformAccessor();
    }

    /// <summary>
    /// Contains <see cref="DataTransmissionState"/> depending on successful loading of application and
    /// correct preparation for visualization (existance of Instruments and proper signal selection).
    /// </summary>
    public override DataTransmissionState DataTransmissionState
    {
        get
        {
            // Each read of this property acquires and redeems the platform accessor twice, once
            // for the load check and once for the preparation check; while an acquisition runs,
            // both checks use its accessor and leave it held.
            bool appLoaded = SimulationState == SimulationState.Loaded;
            bool preparedForVisu = IsPreparedForVisualization();

            if (appLoaded && preparedForVisu)
            {
                return DataTransmissionState.Active;
            }
            else
            {
                return DataTransmissionState.Inactive;
            }
        }
    }

    /// <summary>
    /// Contains Loaded if application is laoded, Unloaded if not.
    /// </summary>
    protected override SimulationState SimulationState
    {
        get
        {
            SimulationState state = SimulationState.Unloaded;

            if (IsLoaded())
            {
                state = SimulationState.Loaded;
            }

            return state;
        }
    }

    /// <summary>
    /// Connects da client with running measurements.
    /// </summary>
    /// <returns></returns>
    public override bool StartDataAcquisition()
    {
        bool result = false;

        if (UpdatePlatformAccessor())
        {
            // Reset the current PlatformAccessor to shutdown connection to RTP.
            dataAcquisition.PlatformAccessor = platformAccessor;

            try
            {
                if (platformAccessor.Configuration.ConnectToApplication(FullPath))
                {
                    result = dataAcquisition.StartDataAcquisition();
                }
            }
            catch (Exception ex)
            {
                // TargetSite can be null for some exceptions; the message then names no method.
                MessageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(ex.GetType().ToString(), ex.TargetSite?.ToString(), ex.Message), DialogResultCode.OK);
            }
        }

        // Any failure path, including exceptions, redeems the accessor so it is not held while no
        // acquisition runs.
        if (!result)
        {
            RedeemPlatformAccessor();
        }

        return result;
    }

    /// <summary>
    /// Disconnects da client from running measurements.
    /// </summary>
    /// <returns></returns>
    public override bool StopDataAcquisition()
    {
        var status = dataAcquisition.StopDataAcquisition();
        // After redeeming succeeds platformAccessor is null, so acquisition is given null and
        // drops its connection; if redeeming fails, the old accessor is passed back.
        RedeemPlatformAccessor();

        // Reset the current PlatformAccessor to shutdown connection to RTP.
        dataAcquisition.PlatformAccessor = platformAccessor;

        return status;
    }

    /// <summary>
    /// Contains state machine about da connection.
    /// </summary>
    public override DataAcquisitionState DataAcquisitionState => dataAcquisition.DataAcquisitionState;

    /// <summary>
    /// Contains specific acquisition active result config for RT.
    /// </summary>
    public PlatformAccessLib.PlatformInfo PlatformInfo { get => (PlatformInfo)platformInfo; set => platformInfo = value; }


    /// <summary>
    /// Check if da can connect to running measurements.
    /// </summary>
    /// <returns></returns>
    protected override bool IsPreparedForVisualization()
    {
        bool result = false;

        if (UpdatePlatformAccessor())
        {
            result = true;

            // The accessor that a running acquisition reads through stays held.
            if (DataAcquisitionState != DataAcquisitionState.Active)
            {
                RedeemPlatformAccessor();
            }
        }

        return result;
    }

    /// <summary>
    /// Ceck if application is state running/active.
    /// </summary>
    /// <returns></returns>
    protected override bool IsLoaded()
    {
        bool result = false;

        if (UpdatePlatformAccessor())
        {
            try
            {
                // Being loaded is tested by trying to connect to the application at FullPath.
                result = platformAccessor.Configuration.ConnectToApplication(FullPath);
            }
            finally
            {
                // The accessor that a running acquisition reads through stays held.
                if (DataAcquisitionState != DataAcquisitionState.Active)
                {
                    RedeemPlatformAccessor();
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Load given application.
    /// </summary>
    /// <returns></returns>
    protected override bool Load()
    {
        bool result = false;

        if (UpdatePlatformAccessor())
        {
            try
            {
                // Only these platform kinds load an application; any other kind returns false
                // without a message.
                switch (platformInfo.PlatformKind)
                {
                    case DsEPlatformKind.pfkPrototyping:
                    case DsEPlatformKind.pfkSMART:
                    case DsEPlatformKind.pfkVEOS:
                        result = platformAccessor.Configuration.LoadApplication(FullPath, false, false);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(ex.GetType().ToString(), ex.TargetSite?.ToString(), ex.Message), DialogResultCode.OK);
            }
            finally
            {
                // The accessor is redeemed in finally so an exception during loading does not keep
                // it held.
                RedeemPlatformAccessor();
            }
        }
        return result;
    }

    /// <summary>
    /// Unloads the model previously loaded.
    /// </summary>
    /// <returns>Returns true if application is unloaded properly, returns false if model is not</returns>
    protected override bool Unload()
    {
        // Always returns false; the accessor is only acquired and released.
        bool result = false;

        if (UpdatePlatformAccessor())
        {
            RedeemPlatformAccessor();
        }

        return result;
    }


    /// <summary>
    /// Called when simulation model context is disconnected.
    /// Cleanes up the DataAcquisition instance.
    /// </summary>
    /// <returns>Returns true on success, false if not</returns>
    protected override bool Uninitialize()
    {

        if (dataAcquisition != null)
        {
            dataAcquisition.DataAcquisitionError -= RaiseDataAcquisitionError;
        }

        return true;
    }

    /// <summary>
    /// Gets the platform accessor from <see cref="platformProvider"/> using <see cref="platformInfo"/>.
    /// </summary>
    /// <returns></returns>
    private bool UpdatePlatformAccessor()
    {
        bool status = false;

        // Without a provider or platform info no accessor is requested and every caller treats the
        // platform as unavailable.
        if (platformProvider != null && platformInfo != null)
        {
            string infoMessage = String.Empty;

            try
            {
                // When no new accessor is available, a still valid one from an earlier call is
                // reused instead of failing.
                if (platformProvider.PlatformAccessorAvailable(platformInfo, out infoMessage))
                {
                    platformAccessor = platformProvider.GetPlatformAccessor(platformInfo, "PlotManager");

                    if (platformAccessor != null)
                    {
                        status = true;
                    }
                    else
                    {
                        MessageWrapper.Submit(new IDS_INTERNAL_MEMBER_UNINITIALIZED("m_PlatformAccessor"), DialogResultCode.OK);
                    }
                }
                else
                {
                    if (platformAccessor != null && platformAccessor.IsValid())
                    {
                        // The previous platform accessor is still valid, so it can be used further.
                        status = true;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(ex.GetType().ToString(), ex.TargetSite?.ToString(), ex.Message), DialogResultCode.OK);
            }
        }

        return status;
    }

    /// <summary>
    /// Uses the <see cref="platformProvider"/> to redem the <see cref="platformAccessor"/>.
    /// </summary>
    /// <returns></returns>
    private bool RedeemPlatformAccessor()
    {
        bool status = false;
        try
        {
            // The accessor is cleared only when the provider accepts it back; otherwise it stays
            // set and may be reused by UpdatePlatformAccessor.
            if (platformProvider != null && platformAccessor != null && platformAccessor.IsValid() && platformProvider.RedeemPlatformAccessor((PlatformAccessor)platformAccessor))
            {
                platformAccessor = null;
                status = true;
            }
        }
        catch (Exception ex)
        {
            MessageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(ex.GetType().ToString(), ex.TargetSite?.ToString(), ex.Message), DialogResultCode.OK);
        }

        return status;
    }
}
