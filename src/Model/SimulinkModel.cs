namespace torneTec.ModelDesk.PlotManager.Model;

using System;
using System.Collections.Generic;
using System.Threading;
using torneTec.Common.MessageHandler;
using Measurements;
using Messages;
using PlotManagerInterfaces;

/// <summary>
/// Simulink model on the PC: MATLAB (<see cref="MatlabAccess"/>) runs the simulation, which writes the
/// signals of its plot collectors to a memory-mapped file that <see cref="MMFileDataAcquisition"/> reads.
/// </summary>
public class SimulinkModel : DefaultModel, ISimulationModelSimulink, ISimulationController, IDisposable, IDataAcquisition
{
    /// <summary>
    /// How long starting or stopping waits for Simulink to report the new simulation status.
    /// </summary>
    private const int SimulationStatusTimeout = 10000;

    /// <summary>
    /// The interval in which the simulation status is queried while waiting.
    /// </summary>
    private const int SimulationStatusPollInterval = 100;

    /// <summary>
    /// The connection to MATLAB, which runs the simulation.
    /// </summary>
    private MatlabAccess matlabAccess;

    /// <summary>
    /// Reads the memory-mapped file; created anew for each start, with the managers set at that time.
    /// </summary>
    private MMFileDataAcquisition dataAcquisition;

    /// <summary>
    /// Constructor for given <paramref name="messageWrapper"/>, <paramref name="measurementManager"/>,
    /// <paramref name="triggerManager"/> and <paramref name="parametrizationAdapter"/>.
    /// </summary>
    /// <param name="messageWrapper"></param>
    /// <param name="measurementManager"></param>
    /// <param name="triggerManager"></param>
    /// <param name="parametrizationAdapter">Gives the MATLAB installation that runs the simulation.</param>
    public SimulinkModel(IMessageWrapperExt messageWrapper, IMeasurementManager measurementManager, ITriggerManager triggerManager, IMDLDParametrizationAdapter parametrizationAdapter)
        : base(messageWrapper, measurementManager, triggerManager)
    {
        matlabAccess = new MatlabAccess(messageWrapper, parametrizationAdapter);
    }

    /// <summary>
    /// Contains <see cref="SimulationModelType.Simulink"/>.
    /// </summary>
    public override SimulationModelType ModelType => SimulationModelType.Simulink;

    /// <summary>
    /// The MATLAB working directory of the model; MATLAB changes to it before the model is loaded.
    /// </summary>
    public string WorkingDirectory { get; set; } = string.Empty;

    /// <summary>
    /// A MATLAB command that initializes the model's workspace; it runs before the model is loaded.
    /// </summary>
    public string InitializationCommand { get; set; } = string.Empty;

    /// <summary>
    /// Starts the simulation in MATLAB: changes to the working directory, runs the initialization
    /// command, loads the model (<see cref="DefaultModel.FullPath"/>) and starts it.
    /// </summary>
    /// <param name="progressProvider">Not used by <see cref="SimulinkModel"/>.</param>
    /// <returns>True if Simulink reports the simulation as running.</returns>
    public override bool StartSimulation(torneTec.ModelDesk.BaseLibraries.FrameSupport.IProgressBarProvider progressProvider)
    {
        if (string.IsNullOrEmpty(FullPath))
        {
            MessageWrapper.Submit(new IDS_MODEL_NOT_PREPARED(), DialogResultCode.OK);
            return false;
        }

        if (!matlabAccess.ConnectToMatlab())
        {
            MessageWrapper.Submit(new IDS_INTERNAL_MEMBER_UNINITIALIZED("MATLAB"), DialogResultCode.OK);
            return false;
        }

        if (!string.IsNullOrEmpty(WorkingDirectory))
        {
            matlabAccess.ExecuteCommand("cd(" + MatlabString(WorkingDirectory) + ")", false, false);
        }

        if (!string.IsNullOrEmpty(InitializationCommand))
        {
            matlabAccess.ExecuteCommand(InitializationCommand, false, false);
        }

        matlabAccess.ExecuteCommand("load_system(" + MatlabString(FullPath) + ")", false, false);
        matlabAccess.ExecuteCommand("set_param(" + MatlabString(Name) + ", 'SimulationCommand', 'start')", false, false);

        return WaitForSimulationStatus("running", "paused");
    }

    /// <summary>
    /// Stops the simulation in MATLAB.
    /// </summary>
    /// <returns>True if Simulink reports the simulation as stopped.</returns>
    public override bool StopSimulation()
    {
        if (string.IsNullOrEmpty(FullPath) || !matlabAccess.IsMatlabAlive())
        {
            return false;
        }

        matlabAccess.ExecuteCommand("set_param(" + MatlabString(Name) + ", 'SimulationCommand', 'stop')", false, false);

        return WaitForSimulationStatus("stopped");
    }

    /// <summary>
    /// Active while the memory-mapped file is read, Inactive otherwise.
    /// </summary>
    public override DataTransmissionState DataTransmissionState
    {
        get
        {
            if (DataAcquisitionState == DataAcquisitionState.Started)
            {
                return DataTransmissionState.Active;
            }

            return DataTransmissionState.Inactive;
        }
    }

    /// <summary>
    /// Starts reading the memory-mapped file, with the start and stop trigger conditions of the trigger
    /// manager (by content ID).
    /// </summary>
    /// <returns>True if the reading thread was started.</returns>
    public override bool StartDataAcquisition()
    {
        if (MeasurementManager == null || TriggerManager == null)
        {
            MessageWrapper.Submit(new IDS_INTERNAL_MEMBER_UNINITIALIZED(MeasurementManager == null ? "MeasurementManager" : "TriggerManager"), DialogResultCode.OK);
            return false;
        }

        if (DataAcquisitionState == DataAcquisitionState.Started)
        {
            return true;
        }

        if (dataAcquisition != null)
        {
            dataAcquisition.DataAcquisitionError -= RaiseDataAcquisitionError;
        }

        dataAcquisition = new MMFileDataAcquisition(TriggerManager, MeasurementManager, MessageWrapper);
        dataAcquisition.DataAcquisitionError += RaiseDataAcquisitionError;
        dataAcquisition.SetTriggerConditions(GetStartTriggerContentID(), GetStopTriggerContentIDs());

        return dataAcquisition.StartDataAcquisition();
    }

    /// <summary>
    /// Stops reading the memory-mapped file.
    /// </summary>
    /// <returns>True if the reading stopped (or did not run).</returns>
    public override bool StopDataAcquisition()
    {
        return dataAcquisition == null || dataAcquisition.StopDataAcquisition();
    }

    /// <summary>
    /// Started while the memory-mapped file is read, Stopped otherwise.
    /// </summary>
    public override DataAcquisitionState DataAcquisitionState
    {
        get
        {
            // The memory-mapped file reader reports RUNNING while its thread reads.
            DataAcquisitionState readerState = dataAcquisition?.DataAcquisitionState ?? DataAcquisitionState.Stopped;
            if (readerState == DataAcquisitionState.RUNNING || readerState == DataAcquisitionState.Started)
            {
                return DataAcquisitionState.Started;
            }

            return DataAcquisitionState.Stopped;
        }
    }

    /// <summary>
    /// Returns the content ID of the collector whose rows start the recording: that of the signal of the
    /// enabled active start rule, or else of the enabled temporary start rule (as the real-time
    /// acquisition combines them). Empty if no start trigger applies.
    /// </summary>
    private string GetStartTriggerContentID()
    {
        List<string> contentIDs = new List<string>();

        if (!AddTriggerContentIDs(TriggerManager.ActiveStartTriggerRule, contentIDs))
        {
            AddTriggerContentIDs(TriggerManager.TemporaryStartTriggerRule, contentIDs);
        }

        return contentIDs.Count > 0 ? contentIDs[0] : string.Empty;
    }

    /// <summary>
    /// Returns the content IDs of the collectors whose rows stop the recording: those of the signals of
    /// the enabled active and temporary stop rules.
    /// </summary>
    private IList<string> GetStopTriggerContentIDs()
    {
        List<string> contentIDs = new List<string>();

        AddTriggerContentIDs(TriggerManager.ActiveStopTriggerRule, contentIDs);
        AddTriggerContentIDs(TriggerManager.TemporaryStopTriggerRule, contentIDs);

        return contentIDs;
    }

    /// <summary>
    /// Adds the content IDs of the measurements of the trigger signals of an enabled rule.
    /// </summary>
    /// <returns>True if the rule is enabled.</returns>
    private bool AddTriggerContentIDs(ITriggerRule triggerRule, List<string> contentIDs)
    {
        if (triggerRule == null || triggerRule.IsTriggerEnabled != EnableTriggerState.Enabled)
        {
            return false;
        }

        foreach (ITriggerCondition condition in triggerRule.TriggerConditions ?? new List<ITriggerCondition>())
        {
            // Time conditions have no trigger signal.
            if (condition.TriggerSignal == null)
            {
                continue;
            }

            string contentID = MeasurementManager.GetMeasurementByID(condition.TriggerSignal.MeasurementID)?.ContentID;
            if (!string.IsNullOrEmpty(contentID) && !contentIDs.Contains(contentID))
            {
                contentIDs.Add(contentID);
            }
        }

        return true;
    }

    /// <summary>
    /// Waits until Simulink reports one of <paramref name="states"/> as the model's simulation status.
    /// </summary>
    /// <returns>False if the status does not come within <see cref="SimulationStatusTimeout"/>.</returns>
    private bool WaitForSimulationStatus(params string[] states)
    {
        string command = "disp(get_param(" + MatlabString(Name) + ", 'SimulationStatus'))";

        for (int waited = 0; waited <= SimulationStatusTimeout; waited += SimulationStatusPollInterval)
        {
            string status = matlabAccess.ExecuteCommand(command, false, true).Trim().ToLowerInvariant();
            foreach (string state in states)
            {
                if (status.EndsWith(state, StringComparison.Ordinal))
                {
                    return true;
                }
            }

            Thread.Sleep(SimulationStatusPollInterval);
        }

        return false;
    }

    /// <summary>
    /// Returns <paramref name="value"/> as a MATLAB character vector literal.
    /// </summary>
    private static string MatlabString(string value)
    {
        return "'" + value.Replace("'", "''") + "'";
    }

    /// <summary>
    /// Stops reading the memory-mapped file and closes the MATLAB connection.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            StopDataAcquisition();
            if (dataAcquisition != null)
            {
                dataAcquisition.DataAcquisitionError -= RaiseDataAcquisitionError;
                dataAcquisition = null;
            }

            matlabAccess?.Dispose();
            matlabAccess = null;
        }

        base.Dispose(disposing);
    }
}
