namespace torneTec.ModelDesk.PlotManager.GUI
{
    partial class MeasExpConfDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.buttonClose = new System.Windows.Forms.Button();
            this.labelSimulationModel = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.labelRoad = new System.Windows.Forms.Label();
            this.labelTrafficScenario = new System.Windows.Forms.Label();
            this.labelParameterSet = new System.Windows.Forms.Label();
            this.groupBoxMeasurement = new System.Windows.Forms.GroupBox();
            this.textBoxMeasParameterSet = new System.Windows.Forms.TextBox();
            this.textBoxMeasTrafficScenario = new System.Windows.Forms.TextBox();
            this.textBoxMeasRoad = new System.Windows.Forms.TextBox();
            this.textBoxMeasSimulationModel = new System.Windows.Forms.TextBox();
            this.textBoxMeasVersion = new System.Windows.Forms.TextBox();
            this.groupBoxExperiment = new System.Windows.Forms.GroupBox();
            this.comboBoxParameterSets = new System.Windows.Forms.ComboBox();
            this.buttonActivateParameterSet = new System.Windows.Forms.Button();
            this.comboBoxScenarios = new System.Windows.Forms.ComboBox();
            this.buttonActivateScenario = new System.Windows.Forms.Button();
            this.comboBoxRoads = new System.Windows.Forms.ComboBox();
            this.buttonActivateRoad = new System.Windows.Forms.Button();
            this.textBoxExpSimulationModel = new System.Windows.Forms.TextBox();
            this.textBoxExpVersion = new System.Windows.Forms.TextBox();
            this.buttonTransferConfiguration = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.groupBoxMeasurement.SuspendLayout();
            this.groupBoxExperiment.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonClose
            // 
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(556, 232);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 9;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            // 
            // labelSimulationModel
            // 
            this.labelSimulationModel.AutoSize = true;
            this.labelSimulationModel.Location = new System.Drawing.Point(24, 77);
            this.labelSimulationModel.Name = "labelSimulationModel";
            this.labelSimulationModel.Size = new System.Drawing.Size(86, 13);
            this.labelSimulationModel.TabIndex = 1;
            this.labelSimulationModel.Text = "Simulation model";
            this.labelSimulationModel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelVersion
            // 
            this.labelVersion.AutoSize = true;
            this.labelVersion.Location = new System.Drawing.Point(12, 48);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(98, 13);
            this.labelVersion.TabIndex = 0;
            this.labelVersion.Text = "ModelDesk version";
            this.labelVersion.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelRoad
            // 
            this.labelRoad.AutoSize = true;
            this.labelRoad.Location = new System.Drawing.Point(77, 119);
            this.labelRoad.Name = "labelRoad";
            this.labelRoad.Size = new System.Drawing.Size(33, 13);
            this.labelRoad.TabIndex = 2;
            this.labelRoad.Text = "Road";
            this.labelRoad.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelTrafficScenario
            // 
            this.labelTrafficScenario.AutoSize = true;
            this.labelTrafficScenario.Location = new System.Drawing.Point(30, 145);
            this.labelTrafficScenario.Name = "labelTrafficScenario";
            this.labelTrafficScenario.Size = new System.Drawing.Size(80, 13);
            this.labelTrafficScenario.TabIndex = 4;
            this.labelTrafficScenario.Text = "Traffic scenario";
            this.labelTrafficScenario.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelParameterSet
            // 
            this.labelParameterSet.AutoSize = true;
            this.labelParameterSet.Location = new System.Drawing.Point(41, 174);
            this.labelParameterSet.Name = "labelParameterSet";
            this.labelParameterSet.Size = new System.Drawing.Size(69, 13);
            this.labelParameterSet.TabIndex = 5;
            this.labelParameterSet.Text = "Parameterset";
            this.labelParameterSet.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // groupBoxMeasurement
            // 
            this.groupBoxMeasurement.Controls.Add(this.textBoxMeasParameterSet);
            this.groupBoxMeasurement.Controls.Add(this.textBoxMeasTrafficScenario);
            this.groupBoxMeasurement.Controls.Add(this.textBoxMeasRoad);
            this.groupBoxMeasurement.Controls.Add(this.textBoxMeasSimulationModel);
            this.groupBoxMeasurement.Controls.Add(this.textBoxMeasVersion);
            this.groupBoxMeasurement.Location = new System.Drawing.Point(116, 12);
            this.groupBoxMeasurement.Name = "groupBoxMeasurement";
            this.groupBoxMeasurement.Size = new System.Drawing.Size(223, 202);
            this.groupBoxMeasurement.TabIndex = 6;
            this.groupBoxMeasurement.TabStop = false;
            this.groupBoxMeasurement.Text = "Measurement";
            // 
            // textBoxMeasParameterSet
            // 
            this.textBoxMeasParameterSet.Location = new System.Drawing.Point(17, 163);
            this.textBoxMeasParameterSet.Name = "textBoxMeasParameterSet";
            this.textBoxMeasParameterSet.ReadOnly = true;
            this.textBoxMeasParameterSet.Size = new System.Drawing.Size(190, 20);
            this.textBoxMeasParameterSet.TabIndex = 5;
            // 
            // textBoxMeasTrafficScenario
            // 
            this.textBoxMeasTrafficScenario.Location = new System.Drawing.Point(17, 134);
            this.textBoxMeasTrafficScenario.Name = "textBoxMeasTrafficScenario";
            this.textBoxMeasTrafficScenario.ReadOnly = true;
            this.textBoxMeasTrafficScenario.Size = new System.Drawing.Size(190, 20);
            this.textBoxMeasTrafficScenario.TabIndex = 4;
            // 
            // textBoxMeasRoad
            // 
            this.textBoxMeasRoad.Location = new System.Drawing.Point(17, 104);
            this.textBoxMeasRoad.Name = "textBoxMeasRoad";
            this.textBoxMeasRoad.ReadOnly = true;
            this.textBoxMeasRoad.Size = new System.Drawing.Size(190, 20);
            this.textBoxMeasRoad.TabIndex = 2;
            // 
            // textBoxMeasSimulationModel
            // 
            this.textBoxMeasSimulationModel.Location = new System.Drawing.Point(17, 62);
            this.textBoxMeasSimulationModel.Name = "textBoxMeasSimulationModel";
            this.textBoxMeasSimulationModel.ReadOnly = true;
            this.textBoxMeasSimulationModel.Size = new System.Drawing.Size(190, 20);
            this.textBoxMeasSimulationModel.TabIndex = 1;
            // 
            // textBoxMeasVersion
            // 
            this.textBoxMeasVersion.Location = new System.Drawing.Point(17, 33);
            this.textBoxMeasVersion.Name = "textBoxMeasVersion";
            this.textBoxMeasVersion.ReadOnly = true;
            this.textBoxMeasVersion.Size = new System.Drawing.Size(190, 20);
            this.textBoxMeasVersion.TabIndex = 0;
            // 
            // groupBoxExperiment
            // 
            this.groupBoxExperiment.Controls.Add(this.comboBoxParameterSets);
            this.groupBoxExperiment.Controls.Add(this.buttonActivateParameterSet);
            this.groupBoxExperiment.Controls.Add(this.comboBoxScenarios);
            this.groupBoxExperiment.Controls.Add(this.buttonActivateScenario);
            this.groupBoxExperiment.Controls.Add(this.comboBoxRoads);
            this.groupBoxExperiment.Controls.Add(this.buttonActivateRoad);
            this.groupBoxExperiment.Controls.Add(this.textBoxExpSimulationModel);
            this.groupBoxExperiment.Controls.Add(this.textBoxExpVersion);
            this.groupBoxExperiment.Location = new System.Drawing.Point(408, 12);
            this.groupBoxExperiment.Name = "groupBoxExperiment";
            this.groupBoxExperiment.Size = new System.Drawing.Size(304, 202);
            this.groupBoxExperiment.TabIndex = 8;
            this.groupBoxExperiment.TabStop = false;
            this.groupBoxExperiment.Text = "Active Experiment";
            // 
            // comboBoxParameterSets
            // 
            this.comboBoxParameterSets.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxParameterSets.FormattingEnabled = true;
            this.comboBoxParameterSets.Location = new System.Drawing.Point(18, 162);
            this.comboBoxParameterSets.Name = "comboBoxParameterSets";
            this.comboBoxParameterSets.Size = new System.Drawing.Size(190, 21);
            this.comboBoxParameterSets.TabIndex = 8;
            this.comboBoxParameterSets.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
            // 
            // buttonActivateParameterSet
            // 
            this.buttonActivateParameterSet.Location = new System.Drawing.Point(214, 163);
            this.buttonActivateParameterSet.Name = "buttonActivateParameterSet";
            this.buttonActivateParameterSet.Size = new System.Drawing.Size(75, 23);
            this.buttonActivateParameterSet.TabIndex = 9;
            this.buttonActivateParameterSet.Text = "Activate";
            this.buttonActivateParameterSet.UseVisualStyleBackColor = true;
            this.buttonActivateParameterSet.Click += new System.EventHandler(this.buttonActivateParameterSet_Click);
            // 
            // comboBoxScenarios
            // 
            this.comboBoxScenarios.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxScenarios.FormattingEnabled = true;
            this.comboBoxScenarios.Location = new System.Drawing.Point(18, 133);
            this.comboBoxScenarios.Name = "comboBoxScenarios";
            this.comboBoxScenarios.Size = new System.Drawing.Size(190, 21);
            this.comboBoxScenarios.TabIndex = 6;
            this.comboBoxScenarios.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
            // 
            // buttonActivateScenario
            // 
            this.buttonActivateScenario.Location = new System.Drawing.Point(214, 134);
            this.buttonActivateScenario.Name = "buttonActivateScenario";
            this.buttonActivateScenario.Size = new System.Drawing.Size(75, 23);
            this.buttonActivateScenario.TabIndex = 7;
            this.buttonActivateScenario.Text = "Activate";
            this.buttonActivateScenario.UseVisualStyleBackColor = true;
            this.buttonActivateScenario.Click += new System.EventHandler(this.buttonActivateScenario_Click);
            // 
            // comboBoxRoads
            // 
            this.comboBoxRoads.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRoads.FormattingEnabled = true;
            this.comboBoxRoads.Location = new System.Drawing.Point(18, 104);
            this.comboBoxRoads.Name = "comboBoxRoads";
            this.comboBoxRoads.Size = new System.Drawing.Size(190, 21);
            this.comboBoxRoads.TabIndex = 2;
            this.comboBoxRoads.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
            // 
            // buttonActivateRoad
            // 
            this.buttonActivateRoad.Location = new System.Drawing.Point(214, 102);
            this.buttonActivateRoad.Name = "buttonActivateRoad";
            this.buttonActivateRoad.Size = new System.Drawing.Size(75, 23);
            this.buttonActivateRoad.TabIndex = 3;
            this.buttonActivateRoad.Text = "Activate";
            this.buttonActivateRoad.UseVisualStyleBackColor = true;
            this.buttonActivateRoad.Click += new System.EventHandler(this.buttonActivateRoad_Click);
            // 
            // textBoxExpSimulationModel
            // 
            this.textBoxExpSimulationModel.Location = new System.Drawing.Point(18, 62);
            this.textBoxExpSimulationModel.Name = "textBoxExpSimulationModel";
            this.textBoxExpSimulationModel.ReadOnly = true;
            this.textBoxExpSimulationModel.Size = new System.Drawing.Size(190, 20);
            this.textBoxExpSimulationModel.TabIndex = 1;
            // 
            // textBoxExpVersion
            // 
            this.textBoxExpVersion.Location = new System.Drawing.Point(18, 33);
            this.textBoxExpVersion.Name = "textBoxExpVersion";
            this.textBoxExpVersion.ReadOnly = true;
            this.textBoxExpVersion.Size = new System.Drawing.Size(190, 20);
            this.textBoxExpVersion.TabIndex = 0;
            // 
            // buttonTransferConfiguration
            // 
            this.buttonTransferConfiguration.Location = new System.Drawing.Point(345, 144);
            this.buttonTransferConfiguration.Name = "buttonTransferConfiguration";
            this.buttonTransferConfiguration.Size = new System.Drawing.Size(57, 23);
            this.buttonTransferConfiguration.TabIndex = 7;
            this.buttonTransferConfiguration.Text = "-->";
            this.buttonTransferConfiguration.UseVisualStyleBackColor = true;
            this.buttonTransferConfiguration.Click += new System.EventHandler(this.buttonTransferConfiguration_Click);
            // 
            // buttonHelp
            // 
            this.buttonHelp.Location = new System.Drawing.Point(637, 232);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new System.Drawing.Size(75, 23);
            this.buttonHelp.TabIndex = 10;
            this.buttonHelp.Text = "Help";
            this.buttonHelp.UseVisualStyleBackColor = true;
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // MeasExpConfDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(729, 266);
            this.Controls.Add(this.buttonTransferConfiguration);
            this.Controls.Add(this.groupBoxExperiment);
            this.Controls.Add(this.groupBoxMeasurement);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.labelParameterSet);
            this.Controls.Add(this.labelTrafficScenario);
            this.Controls.Add(this.labelRoad);
            this.Controls.Add(this.labelSimulationModel);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "MeasExpConfDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Measurement Experiment Configuration";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.MeasExpConfDialog_HelpRequested);
            this.groupBoxMeasurement.ResumeLayout(false);
            this.groupBoxMeasurement.PerformLayout();
            this.groupBoxExperiment.ResumeLayout(false);
            this.groupBoxExperiment.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Label labelSimulationModel;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.Label labelRoad;
        private System.Windows.Forms.Label labelTrafficScenario;
        private System.Windows.Forms.Label labelParameterSet;
        private System.Windows.Forms.GroupBox groupBoxMeasurement;
        private System.Windows.Forms.TextBox textBoxMeasVersion;
        private System.Windows.Forms.TextBox textBoxMeasParameterSet;
        private System.Windows.Forms.TextBox textBoxMeasTrafficScenario;
        private System.Windows.Forms.TextBox textBoxMeasRoad;
        private System.Windows.Forms.TextBox textBoxMeasSimulationModel;
        private System.Windows.Forms.GroupBox groupBoxExperiment;
        private System.Windows.Forms.TextBox textBoxExpVersion;
        private System.Windows.Forms.Button buttonTransferConfiguration;
        private System.Windows.Forms.ComboBox comboBoxRoads;
        private System.Windows.Forms.Button buttonActivateRoad;
        private System.Windows.Forms.TextBox textBoxExpSimulationModel;
        private System.Windows.Forms.ComboBox comboBoxScenarios;
        private System.Windows.Forms.Button buttonActivateScenario;
        private System.Windows.Forms.ComboBox comboBoxParameterSets;
        private System.Windows.Forms.Button buttonActivateParameterSet;
        private System.Windows.Forms.Button buttonHelp;
    }
}
