namespace torneTec.ModelDesk.PlotManager.GUI
{
    partial class TriggerEditControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label lblTimeLimit;
        private DraggableTabControl tcTrigger;
        private System.Windows.Forms.TabPage tbStartTriggerRule;
        private System.Windows.Forms.CheckBox cbEnableStartCondition;
        private System.Windows.Forms.GroupBox grbStartCondition;
        private System.Windows.Forms.RadioButton rbtnStartTimeLimit;
        private System.Windows.Forms.Label lblStartDelay;
        private System.Windows.Forms.Label lblStartTimeLimit;
        private System.Windows.Forms.RadioButton rbtnStartTrigger;
        private System.Windows.Forms.TextBox txtStartSignalName;
        private System.Windows.Forms.ComboBox cmbStartTriggerTerm;
        private System.Windows.Forms.TabPage tbStopTriggerRule;
        private System.Windows.Forms.CheckBox cbEnableStopCondition;
        private System.Windows.Forms.GroupBox grbStopCondition;
        private System.Windows.Forms.RadioButton rbtnStopTimeLimit;
        private System.Windows.Forms.Label lblStopDelay;
        private System.Windows.Forms.Label lblStopTimeLimit;
        private System.Windows.Forms.RadioButton rbtnStopTrigger;
        private System.Windows.Forms.TextBox txtStopSignalName;
        private System.Windows.Forms.ComboBox cmbStopTriggerTerm;
        private System.Windows.Forms.Label labelStartLevelUnit;
        private System.Windows.Forms.Label labelStartLevelText;
        private System.Windows.Forms.Label labelStartDelayUnit;
        private RestrictedTextBox txtStopDelay;
        private RestrictedTextBox txtStopSignalValue;
        private RestrictedTextBox txtStopTimeLimit;
        private System.Windows.Forms.Label labelStopDelayUnit;
        private System.Windows.Forms.Label labelStopLevelUnit;
        private System.Windows.Forms.Label labelStopLevelText;
        private RestrictedTextBox txtStartDelay;
        private RestrictedTextBox txtStartTimeLimit;
        private RestrictedTextBox txtStartSignalValue;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTimeLimit = new System.Windows.Forms.Label();
            this.tcTrigger = new DraggableTabControl();
            this.tbStartTriggerRule = new System.Windows.Forms.TabPage();
            this.cbEnableStartCondition = new System.Windows.Forms.CheckBox();
            this.grbStartCondition = new System.Windows.Forms.GroupBox();
            this.txtStartSignalValue = new torneTec.ModelDesk.PlotManager.GUI.RestrictedTextBox();
            this.txtStartDelay = new torneTec.ModelDesk.PlotManager.GUI.RestrictedTextBox();
            this.txtStartTimeLimit = new torneTec.ModelDesk.PlotManager.GUI.RestrictedTextBox();
            this.rbtnStartTimeLimit = new System.Windows.Forms.RadioButton();
            this.labelStartDelayUnit = new System.Windows.Forms.Label();
            this.labelStartLevelUnit = new System.Windows.Forms.Label();
            this.labelStartLevelText = new System.Windows.Forms.Label();
            this.lblStartDelay = new System.Windows.Forms.Label();
            this.lblStartTimeLimit = new System.Windows.Forms.Label();
            this.rbtnStartTrigger = new System.Windows.Forms.RadioButton();
            this.txtStartSignalName = new System.Windows.Forms.TextBox();
            this.cmbStartTriggerTerm = new System.Windows.Forms.ComboBox();
            this.tbStopTriggerRule = new System.Windows.Forms.TabPage();
            this.cbEnableStopCondition = new System.Windows.Forms.CheckBox();
            this.grbStopCondition = new System.Windows.Forms.GroupBox();
            this.txtStopDelay = new torneTec.ModelDesk.PlotManager.GUI.RestrictedTextBox();
            this.txtStopSignalValue = new torneTec.ModelDesk.PlotManager.GUI.RestrictedTextBox();
            this.txtStopTimeLimit = new torneTec.ModelDesk.PlotManager.GUI.RestrictedTextBox();
            this.rbtnStopTimeLimit = new System.Windows.Forms.RadioButton();
            this.labelStopDelayUnit = new System.Windows.Forms.Label();
            this.labelStopLevelUnit = new System.Windows.Forms.Label();
            this.labelStopLevelText = new System.Windows.Forms.Label();
            this.lblStopDelay = new System.Windows.Forms.Label();
            this.lblStopTimeLimit = new System.Windows.Forms.Label();
            this.rbtnStopTrigger = new System.Windows.Forms.RadioButton();
            this.txtStopSignalName = new System.Windows.Forms.TextBox();
            this.cmbStopTriggerTerm = new System.Windows.Forms.ComboBox();
            this.tcTrigger.SuspendLayout();
            this.tbStartTriggerRule.SuspendLayout();
            this.grbStartCondition.SuspendLayout();
            this.tbStopTriggerRule.SuspendLayout();
            this.grbStopCondition.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTimeLimit
            // 
            this.lblTimeLimit.AutoSize = true;
            this.lblTimeLimit.Location = new System.Drawing.Point(200, 23);
            this.lblTimeLimit.Name = "lblTimeLimit";
            this.lblTimeLimit.Size = new System.Drawing.Size(18, 13);
            this.lblTimeLimit.TabIndex = 3;
            this.lblTimeLimit.Text = "[s]";
            // 
            // tcTrigger
            // 
            this.tcTrigger.Controls.Add(this.tbStartTriggerRule);
            this.tcTrigger.Controls.Add(this.tbStopTriggerRule);
            this.tcTrigger.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcTrigger.Location = new System.Drawing.Point(0, 0);
            this.tcTrigger.Name = "tcTrigger";
            this.tcTrigger.SelectedIndex = 0;
            this.tcTrigger.Size = new System.Drawing.Size(1162, 182);
            this.tcTrigger.TabIndex = 0;
            this.tcTrigger.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tcTrigger_KeyUp);
            this.tcTrigger.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tcTrigger_KeyPress);
            this.tcTrigger.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tcTrigger_KeyDown);
            // 
            // tbStartTriggerRule
            // 
            this.tbStartTriggerRule.Controls.Add(this.cbEnableStartCondition);
            this.tbStartTriggerRule.Controls.Add(this.grbStartCondition);
            this.tbStartTriggerRule.Location = new System.Drawing.Point(4, 22);
            this.tbStartTriggerRule.Name = "tbStartTriggerRule";
            this.tbStartTriggerRule.Padding = new System.Windows.Forms.Padding(3);
            this.tbStartTriggerRule.Size = new System.Drawing.Size(1154, 156);
            this.tbStartTriggerRule.TabIndex = 0;
            this.tbStartTriggerRule.Text = "tabPage1";
            this.tbStartTriggerRule.UseVisualStyleBackColor = true;
            // 
            // cbEnableStartCondition
            // 
            this.cbEnableStartCondition.AutoSize = true;
            this.cbEnableStartCondition.Location = new System.Drawing.Point(6, 6);
            this.cbEnableStartCondition.Name = "cbEnableStartCondition";
            this.cbEnableStartCondition.Size = new System.Drawing.Size(59, 17);
            this.cbEnableStartCondition.TabIndex = 0;
            this.cbEnableStartCondition.Text = "Enable";
            this.cbEnableStartCondition.UseVisualStyleBackColor = true;
            // 
            // grbStartCondition
            // 
            this.grbStartCondition.Controls.Add(this.txtStartSignalValue);
            this.grbStartCondition.Controls.Add(this.txtStartDelay);
            this.grbStartCondition.Controls.Add(this.txtStartTimeLimit);
            this.grbStartCondition.Controls.Add(this.rbtnStartTimeLimit);
            this.grbStartCondition.Controls.Add(this.labelStartDelayUnit);
            this.grbStartCondition.Controls.Add(this.labelStartLevelUnit);
            this.grbStartCondition.Controls.Add(this.labelStartLevelText);
            this.grbStartCondition.Controls.Add(this.lblStartDelay);
            this.grbStartCondition.Controls.Add(this.lblStartTimeLimit);
            this.grbStartCondition.Controls.Add(this.rbtnStartTrigger);
            this.grbStartCondition.Controls.Add(this.txtStartSignalName);
            this.grbStartCondition.Controls.Add(this.cmbStartTriggerTerm);
            this.grbStartCondition.Location = new System.Drawing.Point(6, 29);
            this.grbStartCondition.Name = "grbStartCondition";
            this.grbStartCondition.Size = new System.Drawing.Size(639, 108);
            this.grbStartCondition.TabIndex = 1;
            this.grbStartCondition.TabStop = false;
            this.grbStartCondition.Text = "Condition";
            // 
            // txtStartSignalValue
            // 
            this.txtStartSignalValue.Location = new System.Drawing.Point(270, 77);
            this.txtStartSignalValue.MaximumValue = 0D;
            this.txtStartSignalValue.Name = "txtStartSignalValue";
            this.txtStartSignalValue.OnlyPositiveValues = false;
            this.txtStartSignalValue.SelectedTextBoxValue = torneTec.ModelDesk.PlotManager.GUI.RestrictedTextBox.TextBoxValues.DoubleValues;
            this.txtStartSignalValue.Size = new System.Drawing.Size(100, 20);
            this.txtStartSignalValue.TabIndex = 7;
            // 
            // txtStartDelay
            // 
            this.txtStartDelay.Location = new System.Drawing.Point(465, 77);
            this.txtStartDelay.MaximumValue = 0D;
            this.txtStartDelay.Name = "txtStartDelay";
            this.txtStartDelay.OnlyPositiveValues = true;
            this.txtStartDelay.SelectedTextBoxValue = torneTec.ModelDesk.PlotManager.GUI.RestrictedTextBox.TextBoxValues.DoubleValues;
            this.txtStartDelay.Size = new System.Drawing.Size(100, 20);
            this.txtStartDelay.TabIndex = 10;
            // 
            // txtStartTimeLimit
            // 
            this.txtStartTimeLimit.Location = new System.Drawing.Point(94, 23);
            this.txtStartTimeLimit.MaximumValue = 0D;
            this.txtStartTimeLimit.Name = "txtStartTimeLimit";
            this.txtStartTimeLimit.OnlyPositiveValues = true;
            this.txtStartTimeLimit.SelectedTextBoxValue = torneTec.ModelDesk.PlotManager.GUI.RestrictedTextBox.TextBoxValues.DoubleValues;
            this.txtStartTimeLimit.Size = new System.Drawing.Size(100, 20);
            this.txtStartTimeLimit.TabIndex = 1;
            // 
            // rbtnStartTimeLimit
            // 
            this.rbtnStartTimeLimit.AutoSize = true;
            this.rbtnStartTimeLimit.Location = new System.Drawing.Point(6, 24);
            this.rbtnStartTimeLimit.Name = "rbtnStartTimeLimit";
            this.rbtnStartTimeLimit.Size = new System.Drawing.Size(69, 17);
            this.rbtnStartTimeLimit.TabIndex = 0;
            this.rbtnStartTimeLimit.TabStop = true;
            this.rbtnStartTimeLimit.Text = "Start time";
            this.rbtnStartTimeLimit.UseVisualStyleBackColor = true;
            // 
            // labelStartDelayUnit
            // 
            this.labelStartDelayUnit.AutoSize = true;
            this.labelStartDelayUnit.Location = new System.Drawing.Point(571, 80);
            this.labelStartDelayUnit.Name = "labelStartDelayUnit";
            this.labelStartDelayUnit.Size = new System.Drawing.Size(18, 13);
            this.labelStartDelayUnit.TabIndex = 11;
            this.labelStartDelayUnit.Text = "[s]";
            // 
            // labelStartLevelUnit
            // 
            this.labelStartLevelUnit.AutoSize = true;
            this.labelStartLevelUnit.Location = new System.Drawing.Point(376, 80);
            this.labelStartLevelUnit.Name = "labelStartLevelUnit";
            this.labelStartLevelUnit.Size = new System.Drawing.Size(16, 13);
            this.labelStartLevelUnit.TabIndex = 8;
            this.labelStartLevelUnit.Text = "[-]";
            // 
            // labelStartLevelText
            // 
            this.labelStartLevelText.AutoSize = true;
            this.labelStartLevelText.Location = new System.Drawing.Point(231, 80);
            this.labelStartLevelText.Name = "labelStartLevelText";
            this.labelStartLevelText.Size = new System.Drawing.Size(33, 13);
            this.labelStartLevelText.TabIndex = 6;
            this.labelStartLevelText.Text = "Level";
            // 
            // lblStartDelay
            // 
            this.lblStartDelay.AutoSize = true;
            this.lblStartDelay.Location = new System.Drawing.Point(425, 80);
            this.lblStartDelay.Name = "lblStartDelay";
            this.lblStartDelay.Size = new System.Drawing.Size(34, 13);
            this.lblStartDelay.TabIndex = 9;
            this.lblStartDelay.Text = "Delay";
            // 
            // lblStartTimeLimit
            // 
            this.lblStartTimeLimit.AutoSize = true;
            this.lblStartTimeLimit.Location = new System.Drawing.Point(200, 26);
            this.lblStartTimeLimit.Name = "lblStartTimeLimit";
            this.lblStartTimeLimit.Size = new System.Drawing.Size(18, 13);
            this.lblStartTimeLimit.TabIndex = 2;
            this.lblStartTimeLimit.Text = "[s]";
            // 
            // rbtnStartTrigger
            // 
            this.rbtnStartTrigger.AutoSize = true;
            this.rbtnStartTrigger.Location = new System.Drawing.Point(5, 54);
            this.rbtnStartTrigger.Name = "rbtnStartTrigger";
            this.rbtnStartTrigger.Size = new System.Drawing.Size(83, 17);
            this.rbtnStartTrigger.TabIndex = 3;
            this.rbtnStartTrigger.TabStop = true;
            this.rbtnStartTrigger.Text = "Start Trigger";
            this.rbtnStartTrigger.UseVisualStyleBackColor = true;
            // 
            // txtStartSignalName
            // 
            this.txtStartSignalName.Location = new System.Drawing.Point(94, 51);
            this.txtStartSignalName.Name = "txtStartSignalName";
            this.txtStartSignalName.ReadOnly = true;
            this.txtStartSignalName.Size = new System.Drawing.Size(495, 20);
            this.txtStartSignalName.TabIndex = 4;
            this.txtStartSignalName.TabStop = false;
            // 
            // cmbStartTriggerTerm
            // 
            this.cmbStartTriggerTerm.FormattingEnabled = true;
            this.cmbStartTriggerTerm.Location = new System.Drawing.Point(94, 77);
            this.cmbStartTriggerTerm.Name = "cmbStartTriggerTerm";
            this.cmbStartTriggerTerm.Size = new System.Drawing.Size(100, 21);
            this.cmbStartTriggerTerm.TabIndex = 5;
            // 
            // tbStopTriggerRule
            // 
            this.tbStopTriggerRule.Controls.Add(this.cbEnableStopCondition);
            this.tbStopTriggerRule.Controls.Add(this.grbStopCondition);
            this.tbStopTriggerRule.Location = new System.Drawing.Point(4, 22);
            this.tbStopTriggerRule.Name = "tbStopTriggerRule";
            this.tbStopTriggerRule.Padding = new System.Windows.Forms.Padding(3);
            this.tbStopTriggerRule.Size = new System.Drawing.Size(1154, 156);
            this.tbStopTriggerRule.TabIndex = 1;
            this.tbStopTriggerRule.Text = "tabPage2";
            this.tbStopTriggerRule.UseVisualStyleBackColor = true;
            // 
            // cbEnableStopCondition
            // 
            this.cbEnableStopCondition.AutoSize = true;
            this.cbEnableStopCondition.Location = new System.Drawing.Point(6, 6);
            this.cbEnableStopCondition.Name = "cbEnableStopCondition";
            this.cbEnableStopCondition.Size = new System.Drawing.Size(59, 17);
            this.cbEnableStopCondition.TabIndex = 0;
            this.cbEnableStopCondition.Text = "Enable";
            this.cbEnableStopCondition.UseVisualStyleBackColor = true;
            // 
            // grbStopCondition
            // 
            this.grbStopCondition.Controls.Add(this.txtStopDelay);
            this.grbStopCondition.Controls.Add(this.txtStopSignalValue);
            this.grbStopCondition.Controls.Add(this.txtStopTimeLimit);
            this.grbStopCondition.Controls.Add(this.rbtnStopTimeLimit);
            this.grbStopCondition.Controls.Add(this.labelStopDelayUnit);
            this.grbStopCondition.Controls.Add(this.labelStopLevelUnit);
            this.grbStopCondition.Controls.Add(this.labelStopLevelText);
            this.grbStopCondition.Controls.Add(this.lblStopDelay);
            this.grbStopCondition.Controls.Add(this.lblStopTimeLimit);
            this.grbStopCondition.Controls.Add(this.rbtnStopTrigger);
            this.grbStopCondition.Controls.Add(this.txtStopSignalName);
            this.grbStopCondition.Controls.Add(this.cmbStopTriggerTerm);
            this.grbStopCondition.Location = new System.Drawing.Point(6, 29);
            this.grbStopCondition.Name = "grbStopCondition";
            this.grbStopCondition.Size = new System.Drawing.Size(639, 108);
            this.grbStopCondition.TabIndex = 1;
            this.grbStopCondition.TabStop = false;
            this.grbStopCondition.Text = "groupBox1";
            // 
            // txtStopDelay
            // 
            this.txtStopDelay.Location = new System.Drawing.Point(465, 77);
            this.txtStopDelay.MaximumValue = 0D;
            this.txtStopDelay.Name = "txtStopDelay";
            this.txtStopDelay.OnlyPositiveValues = true;
            this.txtStopDelay.SelectedTextBoxValue = torneTec.ModelDesk.PlotManager.GUI.RestrictedTextBox.TextBoxValues.DoubleValues;
            this.txtStopDelay.Size = new System.Drawing.Size(100, 20);
            this.txtStopDelay.TabIndex = 10;
            // 
            // txtStopSignalValue
            // 
            this.txtStopSignalValue.Location = new System.Drawing.Point(270, 77);
            this.txtStopSignalValue.MaximumValue = 0D;
            this.txtStopSignalValue.Name = "txtStopSignalValue";
            this.txtStopSignalValue.OnlyPositiveValues = false;
            this.txtStopSignalValue.SelectedTextBoxValue = torneTec.ModelDesk.PlotManager.GUI.RestrictedTextBox.TextBoxValues.DoubleValues;
            this.txtStopSignalValue.Size = new System.Drawing.Size(100, 20);
            this.txtStopSignalValue.TabIndex = 7;
            // 
            // txtStopTimeLimit
            // 
            this.txtStopTimeLimit.Location = new System.Drawing.Point(94, 23);
            this.txtStopTimeLimit.MaximumValue = 0D;
            this.txtStopTimeLimit.Name = "txtStopTimeLimit";
            this.txtStopTimeLimit.OnlyPositiveValues = true;
            this.txtStopTimeLimit.SelectedTextBoxValue = torneTec.ModelDesk.PlotManager.GUI.RestrictedTextBox.TextBoxValues.DoubleValues;
            this.txtStopTimeLimit.Size = new System.Drawing.Size(100, 20);
            this.txtStopTimeLimit.TabIndex = 1;
            // 
            // rbtnStopTimeLimit
            // 
            this.rbtnStopTimeLimit.AutoSize = true;
            this.rbtnStopTimeLimit.Location = new System.Drawing.Point(6, 24);
            this.rbtnStopTimeLimit.Name = "rbtnStopTimeLimit";
            this.rbtnStopTimeLimit.Size = new System.Drawing.Size(68, 17);
            this.rbtnStopTimeLimit.TabIndex = 0;
            this.rbtnStopTimeLimit.TabStop = true;
            this.rbtnStopTimeLimit.Text = "&Time limit";
            this.rbtnStopTimeLimit.UseVisualStyleBackColor = true;
            // 
            // labelStopDelayUnit
            // 
            this.labelStopDelayUnit.AutoSize = true;
            this.labelStopDelayUnit.Location = new System.Drawing.Point(571, 80);
            this.labelStopDelayUnit.Name = "labelStopDelayUnit";
            this.labelStopDelayUnit.Size = new System.Drawing.Size(18, 13);
            this.labelStopDelayUnit.TabIndex = 11;
            this.labelStopDelayUnit.Text = "[s]";
            // 
            // labelStopLevelUnit
            // 
            this.labelStopLevelUnit.AutoSize = true;
            this.labelStopLevelUnit.Location = new System.Drawing.Point(376, 80);
            this.labelStopLevelUnit.Name = "labelStopLevelUnit";
            this.labelStopLevelUnit.Size = new System.Drawing.Size(16, 13);
            this.labelStopLevelUnit.TabIndex = 8;
            this.labelStopLevelUnit.Text = "[-]";
            // 
            // labelStopLevelText
            // 
            this.labelStopLevelText.AutoSize = true;
            this.labelStopLevelText.Location = new System.Drawing.Point(231, 80);
            this.labelStopLevelText.Name = "labelStopLevelText";
            this.labelStopLevelText.Size = new System.Drawing.Size(33, 13);
            this.labelStopLevelText.TabIndex = 6;
            this.labelStopLevelText.Text = "Level";
            // 
            // lblStopDelay
            // 
            this.lblStopDelay.AutoSize = true;
            this.lblStopDelay.Location = new System.Drawing.Point(425, 80);
            this.lblStopDelay.Name = "lblStopDelay";
            this.lblStopDelay.Size = new System.Drawing.Size(34, 13);
            this.lblStopDelay.TabIndex = 9;
            this.lblStopDelay.Text = "Delay";
            // 
            // lblStopTimeLimit
            // 
            this.lblStopTimeLimit.AutoSize = true;
            this.lblStopTimeLimit.Location = new System.Drawing.Point(200, 26);
            this.lblStopTimeLimit.Name = "lblStopTimeLimit";
            this.lblStopTimeLimit.Size = new System.Drawing.Size(18, 13);
            this.lblStopTimeLimit.TabIndex = 2;
            this.lblStopTimeLimit.Text = "[s]";
            // 
            // rbtnStopTrigger
            // 
            this.rbtnStopTrigger.AutoSize = true;
            this.rbtnStopTrigger.Location = new System.Drawing.Point(5, 54);
            this.rbtnStopTrigger.Name = "rbtnStopTrigger";
            this.rbtnStopTrigger.Size = new System.Drawing.Size(83, 17);
            this.rbtnStopTrigger.TabIndex = 3;
            this.rbtnStopTrigger.TabStop = true;
            this.rbtnStopTrigger.Text = "St&op Trigger";
            this.rbtnStopTrigger.UseVisualStyleBackColor = true;
            // 
            // txtStopSignalName
            // 
            this.txtStopSignalName.Location = new System.Drawing.Point(94, 51);
            this.txtStopSignalName.Name = "txtStopSignalName";
            this.txtStopSignalName.ReadOnly = true;
            this.txtStopSignalName.Size = new System.Drawing.Size(495, 20);
            this.txtStopSignalName.TabIndex = 4;
            this.txtStopSignalName.TabStop = false;
            // 
            // cmbStopTriggerTerm
            // 
            this.cmbStopTriggerTerm.FormattingEnabled = true;
            this.cmbStopTriggerTerm.Location = new System.Drawing.Point(94, 77);
            this.cmbStopTriggerTerm.Name = "cmbStopTriggerTerm";
            this.cmbStopTriggerTerm.Size = new System.Drawing.Size(100, 21);
            this.cmbStopTriggerTerm.TabIndex = 5;
            // 
            // TriggerEditControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tcTrigger);
            this.Name = "TriggerEditControl";
            this.Size = new System.Drawing.Size(1162, 182);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.TriggerEditControl_HelpRequested);
            this.tcTrigger.ResumeLayout(false);
            this.tbStartTriggerRule.ResumeLayout(false);
            this.tbStartTriggerRule.PerformLayout();
            this.grbStartCondition.ResumeLayout(false);
            this.grbStartCondition.PerformLayout();
            this.tbStopTriggerRule.ResumeLayout(false);
            this.tbStopTriggerRule.PerformLayout();
            this.grbStopCondition.ResumeLayout(false);
            this.grbStopCondition.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
