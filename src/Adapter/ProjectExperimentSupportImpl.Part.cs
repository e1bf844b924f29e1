using System;
using System.IO;
using System.Linq;
using torneTec.Common.ComBase;
using torneTec.Common.DataTypes;
using torneTec.ModelDesk.PlotManager.Properties;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ProjectExperimentInternalLib5;

namespace torneTec.ModelDesk.PlotManager.Adapter
{
    public partial class ProjectExperimentSupportImpl
    {
        /// <summary>The adapter to the host's project manager.</summary>
        private IMDLDProjectManagerAdapter projectManagerAdapter;

        /// <summary>The message wrapper, whose log the command "Write Simulation Log" switches.</summary>
        internal IMessageWrapperExt MessageWrapper
        {
            get { return messageWrapper; }
        }

        /// <summary>
        /// Whether the component can import the given file: a layout configuration, a layout or a
        /// capture, told by its extension.
        /// </summary>
        public int CanHandleFile(string fileName, IDSNavigatorItem parentItem)
        {
            string extension = Path.GetExtension(fileName ?? string.Empty);
            bool handled = string.Equals(extension, ".xml", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(extension, ".lay", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(extension, ".mat", StringComparison.OrdinalIgnoreCase);
            return handled ? (int)DsEReturnCodes.rTRUE : (int)DsEReturnCodes.rFALSE;
        }

        /// <summary>
        /// The component's one report contribution: its active configuration, with no settings.
        /// </summary>
        public void GetReportContentProviders(out IStrings returnDisplayNames, out IStrings returnSettings)
        {
            returnDisplayNames = new StringsClass();
            returnSettings = new StringsClass();
            returnDisplayNames.Add(Resources.ComponentName);
            returnSettings.Add(string.Empty);
        }

        /// <summary>
        /// The report contribution has no settings to edit; the settings stay empty.
        /// </summary>
        public string EditReportSettings(string displayName)
        {
            return string.Empty;
        }

        /// <summary>
        /// Writes the active configuration with its properties, layouts, captures and trigger
        /// rules into the report.
        /// </summary>
        public void CreateReport(string displayName, IDSReportCollector reportStream)
        {
            ILayoutConfiguration configuration = this.layoutConfigurationManager?.ActiveLayoutConfiguration;
            reportStream.AddHeading(displayName);
            if (configuration == null)
            {
                return;
            }

            reportStream.AddLine(configuration.Name);
            reportStream.AddLine(configuration.Author);
            reportStream.AddLine(configuration.Comment);
            if (configuration.LayoutManager != null)
            {
                foreach (ILayout layout in configuration.LayoutManager.LayoutDocuments)
                {
                    reportStream.AddLine(layout.FileName);
                }
            }

            if (configuration.MeasurementManager != null)
            {
                foreach (IMeasurement measurement in configuration.MeasurementManager.MeasurementDocuments.Where(m => m.MeasurementType == MeasurementType.MeasurementType_MAT))
                {
                    reportStream.AddLine(measurement.Name);
                }
            }

            if (configuration.TriggerManager != null)
            {
                foreach (ITriggerRule rule in configuration.TriggerManager.StartTriggerRules)
                {
                    reportStream.AddLine(rule.Name);
                }

                foreach (ITriggerRule rule in configuration.TriggerManager.StopTriggerRules)
                {
                    reportStream.AddLine(rule.Name);
                }
            }
        }
    }
}
