using System;
using System.Collections.Generic;
using torneTec.ModelDesk.PlotManagerInterfaces;
using System.IO;
using torneTec.ModelDesk.PlotManager.Measurements;
using torneTec.ModelDesk.PlotManager.Serialization;
using torneTec.ModelDesk.PlotManagerInterfaces.DataSupply;
using torneTec.ModelDesk.PlotManagerMessages;
using torneTec.CSMatIO.Types;

namespace torneTec.ModelDesk.PlotManager.ProjectSupport
{
  internal class PlotManagerImpl : IDSPlotManager
  {
    private ILayoutConfigurationManager layoutConfigurationManager;
    private IMeasurementManager measurementManager;
    private IMDLDParametrizationAdapter parametrizationAdapter;
    private PlottingImpl plottingImpl;
    private IMessageWrapperExt messageWrapper = new MessageManager();

    internal ILayoutConfigurationManager LayoutConfigurationManager
    {
      set
      {
        layoutConfigurationManager = value;
        // Keeps the cached plotting in step with the configuration: it is uninitialized when
        // another configuration becomes active or the configuration is closed.
        layoutConfigurationManager.ConfigurationStateChanged += (sender, state) =>
        {
          if (plottingImpl != null)
          {
            switch (state)
            {
              case ConfigurationState.Active:
                // Reactivating the same configuration keeps the current plotting.
                if (plottingImpl.ConfigurationName.Equals(layoutConfigurationManager.ActiveLayoutConfiguration.Name))
                  break;
                plottingImpl.Uninitialize();
                break;
              case ConfigurationState.Closed:
              case ConfigurationState.ClosedDiscard:
                plottingImpl.Uninitialize();
                break;
            }
          }
        };
      }
    }

    internal IMeasurementManager MeasurementManager
    {
      set { measurementManager = value; }
    }

    internal IMDLDParametrizationAdapter ParametrizationAdapter
    {
      set { parametrizationAdapter = value; }
    }

    /// <summary>
    /// Gets all available configuration names of the current project.
    /// Empty list if a project isn't loaded.
    /// </summary>
    public List<string> AvailableConfigurations
    {
      get
      {
        List<string> configurationNames = new List<string>();
        if (layoutConfigurationManager != null)
          configurationNames.AddRange(layoutConfigurationManager.GetAvailableConfigurations());

        return configurationNames;
      }
    }

    /// <summary>
    /// Gets the requested <see cref="IDSConfigurationInfo"/>
    /// object of the specified configuration by name.
    /// <para>
    /// Returns null if the configuration name or the project is invalid.
    /// </para>
    /// </summary>
    /// <param name="configurationName">Configuration name to get
    /// the <see cref="IDSConfigurationInfo"/> object.</param>
    /// <returns><see cref="IDSConfigurationInfo"/> object with measurements,
    /// measurement signals, layouts and layout signal names of the
    /// specified configuration name.</returns>
    public IDSConfigurationInfo GetConfigurationInfo(string configurationName)
    {
      IDSConfigurationInfo configurationInfo = LayoutConfigurationSerializer.DeserializeLayoutConfiguration(configurationName, measurementManager);
      // The name is set only when the pool's file was read.
      return string.IsNullOrEmpty(configurationInfo.ConfigurationName) ? null : configurationInfo;
    }

    /// <summary>
    /// Gets the requested <see cref="IDSCaptureInfo"/>
    /// object of the specified capture file by path.
    /// <para>
    /// Returns null if the path is invalid or the capture information can not resolved.
    /// </para>
    /// </summary>
    /// <param name="absoluteFilePath">File absolute path to get
    /// the <see cref="IDSCaptureInfo"/> object.</param>
    /// <returns><see cref="IDSCaptureInfo"/> object with the capture name and signals with
    /// relevant information for the specified capture file.</returns>
    public IDSCaptureInfo GetCaptureInfo(string absoluteFilePath)
    {
      // Relies on the serializer to fill the measurement; a missing file or one that is no capture
      // yields null.
      MLStructure mlStructure = null;
      MATFileSerializer matFileSerializer = new MATFileSerializer();
      if (!matFileSerializer.CheckConsistency(absoluteFilePath))
      {
        return null;
      }
      Measurement measurement =
        new Measurement(absoluteFilePath, MeasurementType.SimulationMeasurement, null, messageWrapper);

      matFileSerializer.Deserialize(absoluteFilePath, measurement, out mlStructure);

      return new CaptureInfoImpl(measurement, mlStructure);
    }

    /// <summary>
    /// Gets the information by the specified plot collector name and signal name
    /// if the requested signal exists.
    /// </summary>
    /// <param name="signalCollector">The plot collector name to check plot signal name.</param>
    /// <param name="signalName">The plot signal name to check its existence.</param>
    /// <returns>True if the signal with the given signal name is part of a plot collector
    /// measurement that is currently loaded in the project. Otherwise false.</returns>
    public bool IsSignalAvailable(string signalCollector, string signalName)
    {
      // Measurements are opened only for this check and restored afterwards, so the project state
      // is left as it was found.
      bool signalExists = false;
      bool measurementLoaded = false;
      List<IMeasurement> measurements = new List<IMeasurement>();

      try
      {
        if (measurementManager != null)
        {
          if (measurementManager.SimulationMeasurements.Count > 0)
          {
            // Measurements already in the project stay loaded; only those opened here are
            // remembered so just they get closed again.
            measurementLoaded = true;
            foreach (IMeasurement meas in measurementManager.SimulationMeasurements)
            {
              if (!meas.IsOpen)
              {
                meas.Open();
                measurements.Add(meas);
              }
            }
          }
          else
          {
            // With no simulation measurements, they are created and opened temporarily; the
            // finally block closes every measurement document and removes the references again.
            measurementManager.InitializeSimulationMeasurements();
            foreach (IMeasurement meas in measurementManager.SimulationMeasurements)
            {
              meas.Open();
            }
          }

          // Any exception from opening or lookup propagates after cleanup runs.
          if (measurementManager.GetSignalByPlotCollectorName(signalCollector, signalName) != null)
            signalExists = true;
        }
      }
      finally
      {
        if (measurementLoaded)
        {
          foreach (IMeasurement meas in measurements)
            meas.Close(CloseOptions.Discard);
        }
        else if (measurementManager != null)
        {
          foreach (IMeasurement measurement in measurementManager.MeasurementDocuments)
            measurementManager.CloseMeasurement(measurement, CloseOptions.Discard, false);

          measurementManager.RemoveAllSimulationMeasurementReferences();
        }
      }

      return signalExists;
    }

    /// <summary>
    /// Prepares the plotting by a given configuration name if it exists and
    /// is part of current project.
    /// </summary>
    /// <param name="configurationName">Configuration name to prepare.</param>
    /// <returns><see cref="IDSPlotting"/> object to activate
    /// or deactivate the plotting functionality.</returns>
    public IDSPlotting PreparePlotting(string configurationName)
    {
      // A new PlottingImpl is returned even if activation fails, but only a successfully
      // initialized one replaces the cached instance watched by the state handler.
      PlottingImpl plotting = new PlottingImpl();
      // Activation discards unsaved changes of the configuration that was active before.
      if (layoutConfigurationManager != null &&
        layoutConfigurationManager.ActivateLayoutConfiguration(configurationName, true, CloseOptions.Discard))
      {
        layoutConfigurationManager.OpenConfiguration();
        plotting.Initialize(layoutConfigurationManager.ActiveLayoutConfiguration);
        plottingImpl = plotting;
      }

      return plotting;
    }

    /// <summary>
    /// Saves the active layout configuration to the current project.
    /// <para>Does nothing if no layout configuration has been activated or created.</para>
    /// </summary>
    public void Save()
    {
      layoutConfigurationManager?.SaveConfiguration();
    }

    /// <summary>
    /// Closes the active layout configuration.
    /// <para>Does nothing if no layout configuration has been activated or created.</para>
    /// </summary>
    public void Close()
    {
      layoutConfigurationManager?.CloseConfiguration(CloseOptions.CancelAllCommands);
    }

    /// <summary>
    /// Remove any robot reference of current layout configuration.
    /// </summary>
    public void RemoveConfigurationLink()
    {
      layoutConfigurationManager?.RemoveConfigurationReference();
    }

    /// <summary>
    /// Check if the current layout configuration is modified.
    /// </summary>
    /// <returns><see langword="true"/> if the layout configuration is modified,
    /// otherwise <see langword="false"/>.</returns>
    public bool IsModified()
    {
      // Unlike the other members, this assumes layoutConfigurationManager is set.
      bool isModified = false;

      if (layoutConfigurationManager.ActiveLayoutConfiguration != null)
      {
        // The configuration counts as modified if it, any layout or any start or stop trigger rule
        // is dirty; all are checked without stopping at the first hit.
        isModified = layoutConfigurationManager.ActiveLayoutConfiguration.IsDirty;

        // A missing manager or list counts as one without changes.
        foreach (ILayout layout in layoutConfigurationManager.ActiveLayoutConfiguration.LayoutManager?.LayoutDocuments ?? new List<ILayout>())
          isModified |= layout.IsLayoutDirty;

        foreach (ITriggerRule triggerRule in layoutConfigurationManager.ActiveLayoutConfiguration.TriggerManager?.StartTriggerRules ?? new List<ITriggerRule>())
          isModified |= triggerRule.IsTriggerRuleDirty;

        foreach (ITriggerRule triggerRule in layoutConfigurationManager.ActiveLayoutConfiguration.TriggerManager?.StopTriggerRules ?? new List<ITriggerRule>())
          isModified |= triggerRule.IsTriggerRuleDirty;
      }

      return isModified;
    }
  }
}
