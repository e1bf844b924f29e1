/*
 * Shows, side by side, the conditions a measurement was recorded under and the currently active
 * experiment, and lets the user change the experiment's road, traffic scenario and parameter set
 * to match. The constructor fills the read-only measurement fields first, then fills each combo
 * box from the project manager and selects its active item. Each change of selection or transfer
 * re-runs the button-state and colour helpers, which enable an Activate button only while its
 * combo box has a selection and mark in red every experiment value that differs from the
 * measurement. The Activate buttons pass the chosen name to the project manager.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using torneTec.ModelDesk.PlotManager.Utils;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ModelDesk.BaseLibraries.FrameSupport;
using System.IO;

namespace torneTec.ModelDesk.PlotManager.GUI
{
    public partial class MeasExpConfDialog : Form
    {
        private IMessageWrapperExt m_messageWrapper;
        private IMeasurement m_measurement;

        private IMDLDParametrizationAdapter m_parametrizationAdapter;

        /// <summary>
        /// The fields are set before the controls are filled because filling them reads the
        /// adapters and the measurement.
        /// </summary>
        public MeasExpConfDialog(IMessageWrapperExt messageWrapper, IMeasurement measurement, IMDLDProjectManagerAdapter projectManagerAdapter, IMDLDParametrizationAdapter parametrizationAdapter)
        {
            m_messageWrapper = messageWrapper;
            m_measurement = measurement;
            m_projectManagerAdapter = projectManagerAdapter;
            m_parametrizationAdapter = parametrizationAdapter;
            InitializeComponent();
            // Measurement fields are filled before the combo boxes because selecting an item
            // raises SelectedIndexChanged, whose colour update compares against these fields.
            InitializeMeasurementControls();
            InitializeExperimentControls();

            // These calls also cover a selection that raised no SelectedIndexChanged event, so the
            // buttons and colours match the loaded state.
            UpdateButtonStates();
            UpdateExperimentControlColors();
        }

        /// <summary>
        /// Without adapters or a measurement, every control keeps its designer defaults.
        /// </summary>
        public MeasExpConfDialog()
        {
            InitializeComponent();
        }

        #region initialization
        private void InitializeExperimentControls()
        {
            // Both adapters are needed; if either is null, all experiment controls stay empty.
            if (m_projectManagerAdapter != null && m_parametrizationAdapter != null)
            {
                // init with active items
                textBoxExpVersion.Text = m_projectManagerAdapter.GetProductVersion();
                // Version and model are shown only, as they have no combo box or Activate button.
                textBoxExpSimulationModel.Text = m_parametrizationAdapter.ModelName;

                // ------------------------------------
                // roads
                foreach (string item in m_projectManagerAdapter.GetAvailableObjects(ScopeType.eExperimentScope, ExperimentContentType.eRoadCatalog, (int)ExperimentActivationOptions.IgnoreErrors_Silent))
                {
                    comboBoxRoads.Items.Add(item);
                }

                // The active content is reduced to its file name to compare with the entries, so a
                // road entry must equal that file name exactly to be selected.
                string sActiveRoad = Path.GetFileName(m_projectManagerAdapter.GetActiveContent(ExperimentContentType.eRoadCatalog));
                comboBoxRoads.SelectedItem = (string.IsNullOrEmpty(sActiveRoad) ?
                    "" :
                    sActiveRoad);

                // ------------------------------------
                // traffic scenarios
                foreach (string item in m_projectManagerAdapter.GetAvailableObjects(ScopeType.eExperimentScope, ExperimentContentType.eTrafficScenario, (int)ExperimentActivationOptions.IgnoreErrors_Silent))
                {
                    // Scenario entries, unlike roads and parameter sets, are reduced to their file
                    // names so they match the active scenario computed below.
                    comboBoxScenarios.Items.Add(Path.GetFileName(item));
                }

                string sActiveScenario = Path.GetFileName(m_projectManagerAdapter.GetActiveContent(ExperimentContentType.eTrafficScenario));
                comboBoxScenarios.SelectedItem = (string.IsNullOrEmpty(sActiveScenario) ?
                    "" :
                    sActiveScenario);

                // ------------------------------------
                // parameterset
                foreach (string item in m_projectManagerAdapter.GetAvailableObjects(ScopeType.eExecutionScope, ExperimentContentType.eParameterSet, (int)ExperimentActivationOptions.IgnoreErrors_Silent))
                {
                    comboBoxParameterSets.Items.Add(item);
                }

                // Parameter sets come from the execution scope, while roads and scenarios come
                // from the experiment scope.
                string sActiveParameterset = Path.GetFileName(m_projectManagerAdapter.GetActiveContent(ExperimentContentType.eParameterSet));
                comboBoxParameterSets.SelectedItem = (string.IsNullOrEmpty(sActiveParameterset) ?
                    "" :
                    sActiveParameterset);
            }
        }

        private void InitializeMeasurementControls()
        {
            // With no measurement, the fields stay empty, and every non-empty experiment value
            // shows red.
            if (m_measurement != null)
            {
                textBoxMeasVersion.Text = m_measurement.MeasurementCondition.ProductVersion;
                textBoxMeasSimulationModel.Text = m_measurement.MeasurementCondition.SimulationModel;
                textBoxMeasRoad.Text = m_measurement.MeasurementCondition.Road;
                textBoxMeasTrafficScenario.Text = m_measurement.MeasurementCondition.TrafficScenario;
                textBoxMeasParameterSet.Text = m_measurement.MeasurementCondition.ParameterSet;
            }
        }
        #endregion

        #region helpers
        /// <summary>
        /// Index -1 means nothing is selected, so no Activate button can pass a null name from this
        /// dialog.
        /// </summary>
        private void UpdateButtonStates()
        {
            // Road
            buttonActivateRoad.Enabled = comboBoxRoads.SelectedIndex != -1;

            // Traffic Scenario
            buttonActivateScenario.Enabled = comboBoxScenarios.SelectedIndex != -1;

            // Parameterset
            buttonActivateParameterSet.Enabled = comboBoxParameterSets.SelectedIndex != -1;
        }

        /// <summary>
        /// Marks each experiment control whose value differs from the measurement's in red and
        /// unmarks it when they agree. A road recorded as ".xml" agrees with its ".rd" entry, as
        /// the transfer selects it.
        /// </summary>
        private void UpdateExperimentControlColors()
        {
            MarkDifference(textBoxExpVersion, textBoxMeasVersion.Text);
            MarkDifference(textBoxExpSimulationModel, textBoxMeasSimulationModel.Text);
            MarkDifference(comboBoxRoads, textBoxMeasRoad.Text.Replace(".xml", ".rd"));
            MarkDifference(comboBoxScenarios, textBoxMeasTrafficScenario.Text);
            MarkDifference(comboBoxParameterSets, textBoxMeasParameterSet.Text);
        }

        /// <summary>
        /// Red text while the control's value differs from the measured one.
        /// </summary>
        private static void MarkDifference(Control experimentControl, string measured)
        {
            // For a drop-down-list combo box, Text is the selected entry, so with no selection
            // only an empty measured value counts as equal.
            experimentControl.ForeColor = experimentControl.Text == measured ? SystemColors.WindowText : Color.Red;
        }
        #endregion

        #region event handler
        /// <summary>
        /// Activating changes neither the combo boxes nor the colours.
        /// </summary>
        private void buttonActivateRoad_Click(object sender, EventArgs e)
        {
            // the selected item is the road name (not the file name)
            m_projectManagerAdapter.ActivateItem(ExperimentContentType.eRoadCatalog, comboBoxRoads.SelectedItem as string);
        }

        private void buttonActivateScenario_Click(object sender, EventArgs e)
        {
            m_projectManagerAdapter.ActivateItem(ExperimentContentType.eTrafficScenario, comboBoxScenarios.SelectedItem as string);
        }

        private void buttonActivateParameterSet_Click(object sender, EventArgs e)
        {
            m_projectManagerAdapter.ActivateItem(ExperimentContentType.eParameterSet, comboBoxParameterSets.SelectedItem as string);
        }

        private void buttonTransferConfiguration_Click(object sender, EventArgs e)
        {
            // Road
            comboBoxRoads.SelectedItem = string.IsNullOrEmpty(textBoxMeasRoad.Text) ?
                null :
                textBoxMeasRoad.Text.Replace(".xml", ".rd");


            // Traffic Scenario
            comboBoxScenarios.SelectedItem = string.IsNullOrEmpty(textBoxMeasTrafficScenario.Text) ?
                null :
                textBoxMeasTrafficScenario.Text;

            // Parameterset
            comboBoxParameterSets.SelectedItem = string.IsNullOrEmpty(textBoxMeasParameterSet.Text) ?
                null :
                textBoxMeasParameterSet.Text;

            // Called directly as well, because a selection that stays the same raises no
            // SelectedIndexChanged event.
            UpdateButtonStates();
            UpdateExperimentControlColors();
        }

        /// <summary>
        /// Shared by all three combo boxes, so any change refreshes every button and colour
        /// together.
        /// </summary>
        private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateButtonStates();
            UpdateExperimentControlColors();
        }

        private void buttonHelp_Click(object sender, EventArgs e)
        {
            // The dialog's window handle is passed as an int, so the help window has this dialog
            // as its owner.
            ServiceProviderAdapter.HelpManager.DisplayHelp(string.Empty, 29070, torneTec.Common.HelpAccess.HelpCommands.eContents, this.Handle.ToInt32());
        }

        /// <summary>
        /// F1 opens the same help topic as the Help button.
        /// </summary>
        private void MeasExpConfDialog_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            ServiceProviderAdapter.HelpManager.DisplayHelp(string.Empty, 29070, torneTec.Common.HelpAccess.HelpCommands.eContents, this.Handle.ToInt32());
        }
        #endregion
    }
}
