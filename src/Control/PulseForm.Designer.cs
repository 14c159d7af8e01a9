namespace IxroNix.Communication.Control
{
    partial class PulseForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
                pictureFont.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PulseForm));
            this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
            this.groupBoxAlarm = new System.Windows.Forms.GroupBox();
            this.textBoxAlarm = new System.Windows.Forms.TextBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusOpenNum = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusCloseNum = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusRunTime = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusShotsCount = new System.Windows.Forms.ToolStripStatusLabel();
            this.groupBoxWaveform = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanelWaveform = new System.Windows.Forms.TableLayoutPanel();
            this.numericCloseVoltage = new IxroNix.Control.Control.MyNumericUpDown();
            this.numericStroke = new IxroNix.Control.Control.MyNumericUpDown();
            this.numericCloseRamp = new IxroNix.Control.Control.MyNumericUpDown();
            this.numericOpenRamp = new IxroNix.Control.Control.MyNumericUpDown();
            this.labelCloseRamp = new System.Windows.Forms.Label();
            this.labelOpenRamp = new System.Windows.Forms.Label();
            this.labelCloseVoltage = new System.Windows.Forms.Label();
            this.labelStroke = new System.Windows.Forms.Label();
            this.labelStrokeUnit = new System.Windows.Forms.Label();
            this.labelOpenRampUnit = new System.Windows.Forms.Label();
            this.labelCloseVoltageUnit = new System.Windows.Forms.Label();
            this.labelCloseRampUnit = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.groupBoxHeater = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanelHeater = new System.Windows.Forms.TableLayoutPanel();
            this.labelStackTemperature = new System.Windows.Forms.Label();
            this.labelTemperature = new System.Windows.Forms.Label();
            this.buttonHeater = new IxroNix.Control.Control.MyButton();
            this.labelTemperatureSV = new System.Windows.Forms.Label();
            this.numericTemperatureSV = new IxroNix.Control.Control.MyNumericUpDown();
            this.labelTemperatureSVUnit = new System.Windows.Forms.Label();
            this.textBoxTemperature = new System.Windows.Forms.TextBox();
            this.labelTemperatureUnit = new System.Windows.Forms.Label();
            this.labelHeater = new System.Windows.Forms.Label();
            this.textBoxStackTemperature = new System.Windows.Forms.TextBox();
            this.labelStackTemperatureUnit = new System.Windows.Forms.Label();
            this.groupBoxValve = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanelValve = new System.Windows.Forms.TableLayoutPanel();
            this.labelOnTime = new System.Windows.Forms.Label();
            this.radioButtonTimed = new IxroNix.Control.Control.MyRadioButton();
            this.labelOffTime = new System.Windows.Forms.Label();
            this.labelOnTimeUnit = new System.Windows.Forms.Label();
            this.numericOffTime = new IxroNix.Control.Control.MyNumericUpDown();
            this.radioButtonContinuous = new IxroNix.Control.Control.MyRadioButton();
            this.radioButtonPurge = new IxroNix.Control.Control.MyRadioButton();
            this.buttonValve = new IxroNix.Control.Control.MyButton();
            this.buttonPower = new IxroNix.Control.Control.MyButton();
            this.labelFrequency = new System.Windows.Forms.Label();
            this.textBoxFrequency = new System.Windows.Forms.TextBox();
            this.labelFrequencyUnit = new System.Windows.Forms.Label();
            this.labelOffTimeUnit = new System.Windows.Forms.Label();
            this.labelDispenseCount = new System.Windows.Forms.Label();
            this.numericDispenseCount = new IxroNix.Control.Control.MyNumericUpDown();
            this.labelDispenseCountUnit = new System.Windows.Forms.Label();
            this.labelCycle = new System.Windows.Forms.Label();
            this.textBoxCycle = new System.Windows.Forms.TextBox();
            this.labelCycleUnit = new System.Windows.Forms.Label();
            this.numericOnTime = new IxroNix.Control.Control.MyNumericUpDown();
            this.Timer1 = new System.Windows.Forms.Timer(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanelMain.SuspendLayout();
            this.groupBoxAlarm.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.groupBoxWaveform.SuspendLayout();
            this.tableLayoutPanelWaveform.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericCloseVoltage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericStroke)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericCloseRamp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericOpenRamp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.groupBoxHeater.SuspendLayout();
            this.tableLayoutPanelHeater.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericTemperatureSV)).BeginInit();
            this.groupBoxValve.SuspendLayout();
            this.tableLayoutPanelValve.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericOffTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericDispenseCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericOnTime)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanelMain
            // 
            this.tableLayoutPanelMain.BackColor = System.Drawing.Color.FromArgb(40, 40, 40);
            resources.ApplyResources(this.tableLayoutPanelMain, "tableLayoutPanelMain");
            this.tableLayoutPanelMain.Controls.Add(this.groupBoxAlarm, 2, 0);
            this.tableLayoutPanelMain.Controls.Add(this.statusStrip1, 0, 2);
            this.tableLayoutPanelMain.Controls.Add(this.groupBoxWaveform, 0, 1);
            this.tableLayoutPanelMain.Controls.Add(this.groupBoxHeater, 1, 0);
            this.tableLayoutPanelMain.Controls.Add(this.groupBoxValve, 0, 0);
            this.tableLayoutPanelMain.ForeColor = System.Drawing.Color.White;
            this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            // 
            // groupBoxAlarm
            // 
            this.groupBoxAlarm.Controls.Add(this.textBoxAlarm);
            resources.ApplyResources(this.groupBoxAlarm, "groupBoxAlarm");
            this.groupBoxAlarm.ForeColor = System.Drawing.Color.White;
            this.groupBoxAlarm.Name = "groupBoxAlarm";
            this.groupBoxAlarm.TabStop = false;
            // 
            // textBoxAlarm
            // 
            this.textBoxAlarm.BackColor = System.Drawing.Color.FromArgb(40, 40, 40);
            this.textBoxAlarm.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.textBoxAlarm, "textBoxAlarm");
            this.textBoxAlarm.ForeColor = System.Drawing.Color.Red;
            this.textBoxAlarm.Name = "textBoxAlarm";
            // 
            // statusStrip1
            // 
            this.tableLayoutPanelMain.SetColumnSpan(this.statusStrip1, 3);
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusOpenNum,
            this.toolStripStatusCloseNum,
            this.toolStripStatusRunTime,
            this.toolStripStatusShotsCount});
            this.statusStrip1.Name = "statusStrip1";
            // 
            // toolStripStatusOpenNum
            // 
            resources.ApplyResources(this.toolStripStatusOpenNum, "toolStripStatusOpenNum");
            this.toolStripStatusOpenNum.Name = "toolStripStatusOpenNum";
            // 
            // toolStripStatusCloseNum
            // 
            resources.ApplyResources(this.toolStripStatusCloseNum, "toolStripStatusCloseNum");
            this.toolStripStatusCloseNum.Margin = new System.Windows.Forms.Padding(25, 3, 0, 2);
            this.toolStripStatusCloseNum.Name = "toolStripStatusCloseNum";
            // 
            // toolStripStatusRunTime
            // 
            resources.ApplyResources(this.toolStripStatusRunTime, "toolStripStatusRunTime");
            this.toolStripStatusRunTime.Margin = new System.Windows.Forms.Padding(30, 3, 0, 2);
            this.toolStripStatusRunTime.Name = "toolStripStatusRunTime";
            // 
            // toolStripStatusShotsCount
            // 
            this.toolStripStatusShotsCount.Margin = new System.Windows.Forms.Padding(25, 3, 0, 2);
            this.toolStripStatusShotsCount.Name = "toolStripStatusShotsCount";
            resources.ApplyResources(this.toolStripStatusShotsCount, "toolStripStatusShotsCount");
            // 
            // groupBoxWaveform
            // 
            this.tableLayoutPanelMain.SetColumnSpan(this.groupBoxWaveform, 3);
            this.groupBoxWaveform.Controls.Add(this.tableLayoutPanelWaveform);
            resources.ApplyResources(this.groupBoxWaveform, "groupBoxWaveform");
            this.groupBoxWaveform.ForeColor = System.Drawing.Color.White;
            this.groupBoxWaveform.Name = "groupBoxWaveform";
            this.groupBoxWaveform.TabStop = false;
            // 
            // tableLayoutPanelWaveform
            // 
            resources.ApplyResources(this.tableLayoutPanelWaveform, "tableLayoutPanelWaveform");
            this.tableLayoutPanelWaveform.Controls.Add(this.numericCloseVoltage, 1, 0);
            this.tableLayoutPanelWaveform.Controls.Add(this.numericStroke, 1, 1);
            this.tableLayoutPanelWaveform.Controls.Add(this.numericCloseRamp, 1, 3);
            this.tableLayoutPanelWaveform.Controls.Add(this.numericOpenRamp, 1, 2);
            this.tableLayoutPanelWaveform.Controls.Add(this.labelCloseRamp, 0, 3);
            this.tableLayoutPanelWaveform.Controls.Add(this.labelOpenRamp, 0, 2);
            this.tableLayoutPanelWaveform.Controls.Add(this.labelCloseVoltage, 0, 0);
            this.tableLayoutPanelWaveform.Controls.Add(this.labelStroke, 0, 1);
            this.tableLayoutPanelWaveform.Controls.Add(this.labelStrokeUnit, 2, 1);
            this.tableLayoutPanelWaveform.Controls.Add(this.labelOpenRampUnit, 2, 2);
            this.tableLayoutPanelWaveform.Controls.Add(this.labelCloseVoltageUnit, 2, 0);
            this.tableLayoutPanelWaveform.Controls.Add(this.labelCloseRampUnit, 2, 3);
            this.tableLayoutPanelWaveform.Controls.Add(this.pictureBox1, 3, 0);
            this.tableLayoutPanelWaveform.Name = "tableLayoutPanelWaveform";
            // 
            // numericCloseVoltage
            // 
            resources.ApplyResources(this.numericCloseVoltage, "numericCloseVoltage");
            this.numericCloseVoltage.BackColor = System.Drawing.Color.CornflowerBlue;
            this.numericCloseVoltage.ClickEdit = true;
            this.numericCloseVoltage.Door = false;
            this.numericCloseVoltage.ProgramNum = 0;
            this.numericCloseVoltage.EEnabled = true;
            this.numericCloseVoltage.ForeColor = System.Drawing.Color.White;
            this.numericCloseVoltage.Home = false;
            this.numericCloseVoltage.Increment = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.numericCloseVoltage.Man = false;
            this.numericCloseVoltage.UnitNum = 0;
            this.numericCloseVoltage.MaxDifferent = 0D;
            this.numericCloseVoltage.Maximum = new decimal(new int[] {
            120,
            0,
            0,
            0});
            this.numericCloseVoltage.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numericCloseVoltage.Name = "numericCloseVoltage";
            this.numericCloseVoltage.TabStop = false;
            this.numericCloseVoltage.UserClass = IxroNix.Data.PLC.UserClass.Engineer;
            this.numericCloseVoltage.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numericCloseVoltage.ValueChanged += new System.EventHandler(this.numericCloseVoltage_ValueChanged);
            // 
            // numericStroke
            // 
            resources.ApplyResources(this.numericStroke, "numericStroke");
            this.numericStroke.BackColor = System.Drawing.Color.CornflowerBlue;
            this.numericStroke.ClickEdit = true;
            this.numericStroke.Door = false;
            this.numericStroke.ProgramNum = 0;
            this.numericStroke.EEnabled = true;
            this.numericStroke.ForeColor = System.Drawing.Color.White;
            this.numericStroke.Home = false;
            this.numericStroke.Increment = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.numericStroke.Man = false;
            this.numericStroke.UnitNum = 0;
            this.numericStroke.MaxDifferent = 0D;
            this.numericStroke.Maximum = new decimal(new int[] {
            165,
            0,
            0,
            0});
            this.numericStroke.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numericStroke.Name = "numericStroke";
            this.numericStroke.TabStop = false;
            this.numericStroke.UserClass = IxroNix.Data.PLC.UserClass.Engineer;
            this.numericStroke.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numericStroke.ValueChanged += new System.EventHandler(this.stroke_ValueChanged);
            // 
            // numericCloseRamp
            // 
            resources.ApplyResources(this.numericCloseRamp, "numericCloseRamp");
            this.numericCloseRamp.BackColor = System.Drawing.Color.CornflowerBlue;
            this.numericCloseRamp.ClickEdit = true;
            this.numericCloseRamp.DecimalPlaces = 2;
            this.numericCloseRamp.Door = false;
            this.numericCloseRamp.ProgramNum = 0;
            this.numericCloseRamp.EEnabled = true;
            this.numericCloseRamp.ForeColor = System.Drawing.Color.White;
            this.numericCloseRamp.Home = false;
            this.numericCloseRamp.Increment = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.numericCloseRamp.Man = false;
            this.numericCloseRamp.UnitNum = 0;
            this.numericCloseRamp.MaxDifferent = 0D;
            this.numericCloseRamp.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.numericCloseRamp.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numericCloseRamp.Name = "numericCloseRamp";
            this.numericCloseRamp.TabStop = false;
            this.numericCloseRamp.UserClass = IxroNix.Data.PLC.UserClass.Engineer;
            this.numericCloseRamp.Value = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numericCloseRamp.ValueChanged += new System.EventHandler(this.numericCloseRamp_ValueChanged);
            // 
            // numericOpenRamp
            // 
            resources.ApplyResources(this.numericOpenRamp, "numericOpenRamp");
            this.numericOpenRamp.BackColor = System.Drawing.Color.CornflowerBlue;
            this.numericOpenRamp.ClickEdit = true;
            this.numericOpenRamp.DecimalPlaces = 2;
            this.numericOpenRamp.Door = false;
            this.numericOpenRamp.ProgramNum = 0;
            this.numericOpenRamp.EEnabled = true;
            this.numericOpenRamp.ForeColor = System.Drawing.Color.White;
            this.numericOpenRamp.Home = false;
            this.numericOpenRamp.Increment = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.numericOpenRamp.Man = false;
            this.numericOpenRamp.UnitNum = 0;
            this.numericOpenRamp.MaxDifferent = 0D;
            this.numericOpenRamp.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.numericOpenRamp.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numericOpenRamp.Name = "numericOpenRamp";
            this.numericOpenRamp.TabStop = false;
            this.numericOpenRamp.UserClass = IxroNix.Data.PLC.UserClass.Engineer;
            this.numericOpenRamp.Value = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numericOpenRamp.ValueChanged += new System.EventHandler(this.numericOpenRamp_ValueChanged);
            // 
            // labelCloseRamp
            // 
            resources.ApplyResources(this.labelCloseRamp, "labelCloseRamp");
            this.labelCloseRamp.Name = "labelCloseRamp";
            // 
            // labelOpenRamp
            // 
            resources.ApplyResources(this.labelOpenRamp, "labelOpenRamp");
            this.labelOpenRamp.Name = "labelOpenRamp";
            // 
            // labelCloseVoltage
            // 
            resources.ApplyResources(this.labelCloseVoltage, "labelCloseVoltage");
            this.labelCloseVoltage.Name = "labelCloseVoltage";
            // 
            // labelStroke
            // 
            resources.ApplyResources(this.labelStroke, "labelStroke");
            this.labelStroke.Name = "labelStroke";
            // 
            // labelStrokeUnit
            // 
            resources.ApplyResources(this.labelStrokeUnit, "labelStrokeUnit");
            this.labelStrokeUnit.Name = "labelStrokeUnit";
            // 
            // labelOpenRampUnit
            // 
            resources.ApplyResources(this.labelOpenRampUnit, "labelOpenRampUnit");
            this.labelOpenRampUnit.Name = "labelOpenRampUnit";
            // 
            // labelCloseVoltageUnit
            // 
            resources.ApplyResources(this.labelCloseVoltageUnit, "labelCloseVoltageUnit");
            this.labelCloseVoltageUnit.Name = "labelCloseVoltageUnit";
            // 
            // labelCloseRampUnit
            // 
            resources.ApplyResources(this.labelCloseRampUnit, "labelCloseRampUnit");
            this.labelCloseRampUnit.Name = "labelCloseRampUnit";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.FromArgb(40, 40, 40);
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.tableLayoutPanelWaveform.SetRowSpan(this.pictureBox1, 4);
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox1_Paint);
            // 
            // groupBoxHeater
            // 
            this.groupBoxHeater.BackColor = System.Drawing.Color.FromArgb(40, 40, 40);
            this.groupBoxHeater.Controls.Add(this.tableLayoutPanelHeater);
            resources.ApplyResources(this.groupBoxHeater, "groupBoxHeater");
            this.groupBoxHeater.ForeColor = System.Drawing.Color.White;
            this.groupBoxHeater.Name = "groupBoxHeater";
            this.groupBoxHeater.TabStop = false;
            // 
            // tableLayoutPanelHeater
            // 
            resources.ApplyResources(this.tableLayoutPanelHeater, "tableLayoutPanelHeater");
            this.tableLayoutPanelHeater.Controls.Add(this.labelStackTemperature, 0, 3);
            this.tableLayoutPanelHeater.Controls.Add(this.labelTemperature, 0, 2);
            this.tableLayoutPanelHeater.Controls.Add(this.buttonHeater, 1, 0);
            this.tableLayoutPanelHeater.Controls.Add(this.labelTemperatureSV, 0, 1);
            this.tableLayoutPanelHeater.Controls.Add(this.numericTemperatureSV, 1, 1);
            this.tableLayoutPanelHeater.Controls.Add(this.labelTemperatureSVUnit, 2, 1);
            this.tableLayoutPanelHeater.Controls.Add(this.textBoxTemperature, 1, 2);
            this.tableLayoutPanelHeater.Controls.Add(this.labelTemperatureUnit, 2, 2);
            this.tableLayoutPanelHeater.Controls.Add(this.labelHeater, 0, 0);
            this.tableLayoutPanelHeater.Controls.Add(this.textBoxStackTemperature, 1, 3);
            this.tableLayoutPanelHeater.Controls.Add(this.labelStackTemperatureUnit, 2, 3);
            this.tableLayoutPanelHeater.Name = "tableLayoutPanelHeater";
            // 
            // labelStackTemperature
            // 
            resources.ApplyResources(this.labelStackTemperature, "labelStackTemperature");
            this.labelStackTemperature.Name = "labelStackTemperature";
            // 
            // labelTemperature
            // 
            resources.ApplyResources(this.labelTemperature, "labelTemperature");
            this.labelTemperature.Name = "labelTemperature";
            // 
            // buttonHeater
            // 
            resources.ApplyResources(this.buttonHeater, "buttonHeater");
            this.buttonHeater.AutoCheck = false;
            this.buttonHeater.BackColor = System.Drawing.Color.DodgerBlue;
            this.buttonHeater.Checked = false;
            this.buttonHeater.CheckedProminent = true;
            this.buttonHeater.CheckedTextDifferent = false;
            this.buttonHeater.ColorTheme = IxroNix.Control.Control.MyButton.ColorThemeEnum.Default;
            this.buttonHeater.CustomForeColor = System.Drawing.Color.Empty;
            this.buttonHeater.Door = false;
            this.buttonHeater.ProgramNum = 0;
            this.buttonHeater.EEnabled = true;
            this.buttonHeater.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(50, 164, 255);
            this.buttonHeater.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(50, 164, 255);
            this.buttonHeater.ForeColor = System.Drawing.Color.White;
            this.buttonHeater.Home = false;
            this.buttonHeater.ImageKeyNum = 0;
            this.buttonHeater.Man = false;
            this.buttonHeater.UnitNum = 0;
            this.buttonHeater.Name = "buttonHeater";
            this.buttonHeater.OffColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this.buttonHeater.OnColor = System.Drawing.Color.DeepSkyBlue;
            this.buttonHeater.PressDownTime = ((uint)(0u));
            this.buttonHeater.StickAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.buttonHeater.StickDistance = 1;
            this.buttonHeater.StickHeight = 0;
            this.buttonHeater.TabStop = false;
            this.buttonHeater.UserClass = IxroNix.Data.PLC.UserClass.Operator;
            this.buttonHeater.UseVisualStyleBackColor = true;
            this.buttonHeater.Click += new System.EventHandler(this.Heater_ON_Click);
            // 
            // labelTemperatureSV
            // 
            resources.ApplyResources(this.labelTemperatureSV, "labelTemperatureSV");
            this.labelTemperatureSV.Name = "labelTemperatureSV";
            // 
            // numericTemperatureSV
            // 
            resources.ApplyResources(this.numericTemperatureSV, "numericTemperatureSV");
            this.numericTemperatureSV.BackColor = System.Drawing.Color.CornflowerBlue;
            this.numericTemperatureSV.ClickEdit = true;
            this.numericTemperatureSV.DecimalPlaces = 2;
            this.numericTemperatureSV.Door = false;
            this.numericTemperatureSV.ProgramNum = 0;
            this.numericTemperatureSV.EEnabled = true;
            this.numericTemperatureSV.ForeColor = System.Drawing.Color.White;
            this.numericTemperatureSV.Home = false;
            this.numericTemperatureSV.Increment = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.numericTemperatureSV.Man = false;
            this.numericTemperatureSV.UnitNum = 0;
            this.numericTemperatureSV.MaxDifferent = 0D;
            this.numericTemperatureSV.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.numericTemperatureSV.Name = "numericTemperatureSV";
            this.numericTemperatureSV.TabStop = false;
            this.numericTemperatureSV.UserClass = IxroNix.Data.PLC.UserClass.Engineer;
            this.numericTemperatureSV.ValueChanged += new System.EventHandler(this.Temperature_SV_ValueChanged);
            // 
            // labelTemperatureSVUnit
            // 
            resources.ApplyResources(this.labelTemperatureSVUnit, "labelTemperatureSVUnit");
            this.labelTemperatureSVUnit.Name = "labelTemperatureSVUnit";
            // 
            // textBoxTemperature
            // 
            resources.ApplyResources(this.textBoxTemperature, "textBoxTemperature");
            this.textBoxTemperature.BackColor = System.Drawing.Color.DimGray;
            this.textBoxTemperature.ForeColor = System.Drawing.Color.White;
            this.textBoxTemperature.Name = "textBoxTemperature";
            this.textBoxTemperature.ReadOnly = true;
            // 
            // labelTemperatureUnit
            // 
            resources.ApplyResources(this.labelTemperatureUnit, "labelTemperatureUnit");
            this.labelTemperatureUnit.Name = "labelTemperatureUnit";
            // 
            // labelHeater
            // 
            resources.ApplyResources(this.labelHeater, "labelHeater");
            this.labelHeater.Name = "labelHeater";
            // 
            // textBoxStackTemperature
            // 
            resources.ApplyResources(this.textBoxStackTemperature, "textBoxStackTemperature");
            this.textBoxStackTemperature.BackColor = System.Drawing.Color.DimGray;
            this.textBoxStackTemperature.ForeColor = System.Drawing.Color.White;
            this.textBoxStackTemperature.Name = "textBoxStackTemperature";
            this.textBoxStackTemperature.ReadOnly = true;
            // 
            // labelStackTemperatureUnit
            // 
            resources.ApplyResources(this.labelStackTemperatureUnit, "labelStackTemperatureUnit");
            this.labelStackTemperatureUnit.Name = "labelStackTemperatureUnit";
            // 
            // groupBoxValve
            // 
            this.groupBoxValve.BackColor = System.Drawing.Color.FromArgb(40, 40, 40);
            this.groupBoxValve.Controls.Add(this.tableLayoutPanelValve);
            resources.ApplyResources(this.groupBoxValve, "groupBoxValve");
            this.groupBoxValve.ForeColor = System.Drawing.Color.White;
            this.groupBoxValve.Name = "groupBoxValve";
            this.groupBoxValve.TabStop = false;
            this.toolTip1.SetToolTip(this.groupBoxValve, resources.GetString("groupBoxValve.ToolTip"));
            // 
            // tableLayoutPanelValve
            // 
            resources.ApplyResources(this.tableLayoutPanelValve, "tableLayoutPanelValve");
            this.tableLayoutPanelValve.Controls.Add(this.labelOnTime, 0, 3);
            this.tableLayoutPanelValve.Controls.Add(this.radioButtonTimed, 0, 0);
            this.tableLayoutPanelValve.Controls.Add(this.labelOffTime, 0, 4);
            this.tableLayoutPanelValve.Controls.Add(this.labelOnTimeUnit, 2, 3);
            this.tableLayoutPanelValve.Controls.Add(this.numericOffTime, 1, 4);
            this.tableLayoutPanelValve.Controls.Add(this.radioButtonContinuous, 0, 1);
            this.tableLayoutPanelValve.Controls.Add(this.radioButtonPurge, 0, 2);
            this.tableLayoutPanelValve.Controls.Add(this.buttonValve, 2, 0);
            this.tableLayoutPanelValve.Controls.Add(this.buttonPower, 4, 0);
            this.tableLayoutPanelValve.Controls.Add(this.labelFrequency, 3, 4);
            this.tableLayoutPanelValve.Controls.Add(this.textBoxFrequency, 4, 4);
            this.tableLayoutPanelValve.Controls.Add(this.labelFrequencyUnit, 5, 4);
            this.tableLayoutPanelValve.Controls.Add(this.labelOffTimeUnit, 2, 4);
            this.tableLayoutPanelValve.Controls.Add(this.labelDispenseCount, 3, 2);
            this.tableLayoutPanelValve.Controls.Add(this.numericDispenseCount, 4, 2);
            this.tableLayoutPanelValve.Controls.Add(this.labelDispenseCountUnit, 5, 2);
            this.tableLayoutPanelValve.Controls.Add(this.labelCycle, 3, 3);
            this.tableLayoutPanelValve.Controls.Add(this.textBoxCycle, 4, 3);
            this.tableLayoutPanelValve.Controls.Add(this.labelCycleUnit, 5, 3);
            this.tableLayoutPanelValve.Controls.Add(this.numericOnTime, 1, 3);
            this.tableLayoutPanelValve.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this.tableLayoutPanelValve.Name = "tableLayoutPanelValve";
            // 
            // labelOnTime
            // 
            resources.ApplyResources(this.labelOnTime, "labelOnTime");
            this.labelOnTime.Name = "labelOnTime";
            // 
            // radioButtonTimed
            // 
            resources.ApplyResources(this.radioButtonTimed, "radioButtonTimed");
            this.radioButtonTimed.AutoCheck = false;
            this.tableLayoutPanelValve.SetColumnSpan(this.radioButtonTimed, 2);
            this.radioButtonTimed.CustomForeColor = System.Drawing.Color.Empty;
            this.radioButtonTimed.Door = false;
            this.radioButtonTimed.ProgramNum = 0;
            this.radioButtonTimed.EEnabled = true;
            this.radioButtonTimed.ForeColor = System.Drawing.Color.White;
            this.radioButtonTimed.Home = false;
            this.radioButtonTimed.Man = false;
            this.radioButtonTimed.UnitNum = 0;
            this.radioButtonTimed.Name = "radioButtonTimed";
            this.radioButtonTimed.TabStop = true;
            this.radioButtonTimed.UserClass = IxroNix.Data.PLC.UserClass.Operator;
            this.radioButtonTimed.UseVisualStyleBackColor = true;
            this.radioButtonTimed.MouseClick += new System.Windows.Forms.MouseEventHandler(this.radioButtonTimed_MouseClick);
            // 
            // labelOffTime
            // 
            resources.ApplyResources(this.labelOffTime, "labelOffTime");
            this.labelOffTime.Name = "labelOffTime";
            // 
            // labelOnTimeUnit
            // 
            resources.ApplyResources(this.labelOnTimeUnit, "labelOnTimeUnit");
            this.labelOnTimeUnit.Name = "labelOnTimeUnit";
            // 
            // numericOffTime
            // 
            resources.ApplyResources(this.numericOffTime, "numericOffTime");
            this.numericOffTime.BackColor = System.Drawing.Color.CornflowerBlue;
            this.numericOffTime.ClickEdit = true;
            this.numericOffTime.DecimalPlaces = 2;
            this.numericOffTime.Door = false;
            this.numericOffTime.ProgramNum = 0;
            this.numericOffTime.EEnabled = true;
            this.numericOffTime.ForeColor = System.Drawing.Color.White;
            this.numericOffTime.Home = false;
            this.numericOffTime.Increment = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.numericOffTime.Man = false;
            this.numericOffTime.UnitNum = 0;
            this.numericOffTime.MaxDifferent = 0D;
            this.numericOffTime.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            131072});
            this.numericOffTime.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numericOffTime.Name = "numericOffTime";
            this.numericOffTime.TabStop = false;
            this.numericOffTime.UserClass = IxroNix.Data.PLC.UserClass.Engineer;
            this.numericOffTime.Value = new decimal(new int[] {
            6,
            0,
            0,
            0});
            this.numericOffTime.ValueChanged += new System.EventHandler(this.off_time_ValueChanged);
            // 
            // radioButtonContinuous
            // 
            resources.ApplyResources(this.radioButtonContinuous, "radioButtonContinuous");
            this.radioButtonContinuous.AutoCheck = false;
            this.tableLayoutPanelValve.SetColumnSpan(this.radioButtonContinuous, 2);
            this.radioButtonContinuous.CustomForeColor = System.Drawing.Color.Empty;
            this.radioButtonContinuous.Door = false;
            this.radioButtonContinuous.ProgramNum = 0;
            this.radioButtonContinuous.EEnabled = true;
            this.radioButtonContinuous.ForeColor = System.Drawing.Color.White;
            this.radioButtonContinuous.Home = false;
            this.radioButtonContinuous.Man = false;
            this.radioButtonContinuous.UnitNum = 0;
            this.radioButtonContinuous.Name = "radioButtonContinuous";
            this.radioButtonContinuous.TabStop = true;
            this.radioButtonContinuous.UserClass = IxroNix.Data.PLC.UserClass.Operator;
            this.radioButtonContinuous.UseVisualStyleBackColor = true;
            this.radioButtonContinuous.MouseClick += new System.Windows.Forms.MouseEventHandler(this.radioButtonContinuous_MouseClick);
            // 
            // radioButtonPurge
            // 
            resources.ApplyResources(this.radioButtonPurge, "radioButtonPurge");
            this.radioButtonPurge.AutoCheck = false;
            this.tableLayoutPanelValve.SetColumnSpan(this.radioButtonPurge, 2);
            this.radioButtonPurge.CustomForeColor = System.Drawing.Color.Empty;
            this.radioButtonPurge.Door = false;
            this.radioButtonPurge.ProgramNum = 0;
            this.radioButtonPurge.EEnabled = true;
            this.radioButtonPurge.ForeColor = System.Drawing.Color.White;
            this.radioButtonPurge.Home = false;
            this.radioButtonPurge.Man = false;
            this.radioButtonPurge.UnitNum = 0;
            this.radioButtonPurge.Name = "radioButtonPurge";
            this.radioButtonPurge.TabStop = true;
            this.radioButtonPurge.UserClass = IxroNix.Data.PLC.UserClass.Operator;
            this.radioButtonPurge.UseVisualStyleBackColor = true;
            this.radioButtonPurge.MouseClick += new System.Windows.Forms.MouseEventHandler(this.radioButtonPurge_MouseClick);
            // 
            // buttonValve
            // 
            resources.ApplyResources(this.buttonValve, "buttonValve");
            this.buttonValve.AutoCheck = false;
            this.buttonValve.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.buttonValve.Checked = false;
            this.buttonValve.CheckedProminent = true;
            this.buttonValve.CheckedTextDifferent = false;
            this.buttonValve.ColorTheme = IxroNix.Control.Control.MyButton.ColorThemeEnum.Default;
            this.tableLayoutPanelValve.SetColumnSpan(this.buttonValve, 2);
            this.buttonValve.CustomForeColor = System.Drawing.Color.Empty;
            this.buttonValve.Door = false;
            this.buttonValve.ProgramNum = 0;
            this.buttonValve.EEnabled = true;
            this.buttonValve.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(20, 211, 255);
            this.buttonValve.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(20, 211, 255);
            this.buttonValve.ForeColor = System.Drawing.Color.White;
            this.buttonValve.Home = false;
            this.buttonValve.ImageKeyNum = 0;
            this.buttonValve.Man = false;
            this.buttonValve.UnitNum = 0;
            this.buttonValve.Name = "buttonValve";
            this.buttonValve.OffColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this.buttonValve.OnColor = System.Drawing.Color.DeepSkyBlue;
            this.buttonValve.PressDownTime = ((uint)(0u));
            this.tableLayoutPanelValve.SetRowSpan(this.buttonValve, 2);
            this.buttonValve.StickAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.buttonValve.StickDistance = 1;
            this.buttonValve.StickHeight = 5;
            this.buttonValve.TabStop = false;
            this.buttonValve.UserClass = IxroNix.Data.PLC.UserClass.Operator;
            this.buttonValve.UseVisualStyleBackColor = false;
            this.buttonValve.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonValve_MouseDown);
            this.buttonValve.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonValve_MouseUp);
            // 
            // buttonPower
            // 
            resources.ApplyResources(this.buttonPower, "buttonPower");
            this.buttonPower.AutoCheck = false;
            this.buttonPower.BackColor = System.Drawing.Color.DodgerBlue;
            this.buttonPower.Checked = true;
            this.buttonPower.CheckedProminent = true;
            this.buttonPower.CheckedTextDifferent = false;
            this.buttonPower.ColorTheme = IxroNix.Control.Control.MyButton.ColorThemeEnum.Default;
            this.buttonPower.CustomForeColor = System.Drawing.Color.Empty;
            this.buttonPower.Door = false;
            this.buttonPower.ProgramNum = 0;
            this.buttonPower.EEnabled = true;
            this.buttonPower.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(50, 164, 255);
            this.buttonPower.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(50, 164, 255);
            this.buttonPower.ForeColor = System.Drawing.Color.White;
            this.buttonPower.Home = false;
            this.buttonPower.ImageKeyNum = 0;
            this.buttonPower.Man = false;
            this.buttonPower.UnitNum = 0;
            this.buttonPower.Name = "buttonPower";
            this.buttonPower.OffColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this.buttonPower.OnColor = System.Drawing.Color.DeepSkyBlue;
            this.buttonPower.PressDownTime = ((uint)(0u));
            this.tableLayoutPanelValve.SetRowSpan(this.buttonPower, 2);
            this.buttonPower.StickAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.buttonPower.StickDistance = 1;
            this.buttonPower.StickHeight = 5;
            this.buttonPower.TabStop = false;
            this.buttonPower.UserClass = IxroNix.Data.PLC.UserClass.Operator;
            this.buttonPower.UseVisualStyleBackColor = true;
            this.buttonPower.Click += new System.EventHandler(this.Power_Click);
            // 
            // labelFrequency
            // 
            resources.ApplyResources(this.labelFrequency, "labelFrequency");
            this.labelFrequency.Name = "labelFrequency";
            // 
            // textBoxFrequency
            // 
            resources.ApplyResources(this.textBoxFrequency, "textBoxFrequency");
            this.textBoxFrequency.BackColor = System.Drawing.Color.DimGray;
            this.textBoxFrequency.ForeColor = System.Drawing.Color.White;
            this.textBoxFrequency.Name = "textBoxFrequency";
            this.textBoxFrequency.ReadOnly = true;
            // 
            // labelFrequencyUnit
            // 
            resources.ApplyResources(this.labelFrequencyUnit, "labelFrequencyUnit");
            this.labelFrequencyUnit.Name = "labelFrequencyUnit";
            // 
            // labelOffTimeUnit
            // 
            resources.ApplyResources(this.labelOffTimeUnit, "labelOffTimeUnit");
            this.labelOffTimeUnit.Name = "labelOffTimeUnit";
            // 
            // labelDispenseCount
            // 
            resources.ApplyResources(this.labelDispenseCount, "labelDispenseCount");
            this.labelDispenseCount.Name = "labelDispenseCount";
            // 
            // numericDispenseCount
            // 
            resources.ApplyResources(this.numericDispenseCount, "numericDispenseCount");
            this.numericDispenseCount.BackColor = System.Drawing.Color.CornflowerBlue;
            this.numericDispenseCount.ClickEdit = true;
            this.numericDispenseCount.Door = false;
            this.numericDispenseCount.ProgramNum = 0;
            this.numericDispenseCount.EEnabled = true;
            this.numericDispenseCount.ForeColor = System.Drawing.Color.White;
            this.numericDispenseCount.Home = false;
            this.numericDispenseCount.Increment = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.numericDispenseCount.Man = false;
            this.numericDispenseCount.UnitNum = 0;
            this.numericDispenseCount.MaxDifferent = 0D;
            this.numericDispenseCount.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.numericDispenseCount.Name = "numericDispenseCount";
            this.numericDispenseCount.TabStop = false;
            this.numericDispenseCount.UserClass = IxroNix.Data.PLC.UserClass.Engineer;
            this.numericDispenseCount.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericDispenseCount.ValueChanged += new System.EventHandler(this.dispensing_num_ValueChanged);
            // 
            // labelDispenseCountUnit
            // 
            resources.ApplyResources(this.labelDispenseCountUnit, "labelDispenseCountUnit");
            this.labelDispenseCountUnit.Name = "labelDispenseCountUnit";
            // 
            // labelCycle
            // 
            resources.ApplyResources(this.labelCycle, "labelCycle");
            this.labelCycle.Name = "labelCycle";
            // 
            // textBoxCycle
            // 
            resources.ApplyResources(this.textBoxCycle, "textBoxCycle");
            this.textBoxCycle.BackColor = System.Drawing.Color.DimGray;
            this.textBoxCycle.ForeColor = System.Drawing.Color.White;
            this.textBoxCycle.Name = "textBoxCycle";
            this.textBoxCycle.ReadOnly = true;
            // 
            // labelCycleUnit
            // 
            resources.ApplyResources(this.labelCycleUnit, "labelCycleUnit");
            this.labelCycleUnit.Name = "labelCycleUnit";
            // 
            // numericOnTime
            // 
            resources.ApplyResources(this.numericOnTime, "numericOnTime");
            this.numericOnTime.BackColor = System.Drawing.Color.CornflowerBlue;
            this.numericOnTime.ClickEdit = true;
            this.numericOnTime.DecimalPlaces = 2;
            this.numericOnTime.Door = false;
            this.numericOnTime.ProgramNum = 0;
            this.numericOnTime.EEnabled = true;
            this.numericOnTime.ForeColor = System.Drawing.Color.White;
            this.numericOnTime.Home = false;
            this.numericOnTime.Increment = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.numericOnTime.Man = false;
            this.numericOnTime.UnitNum = 0;
            this.numericOnTime.MaxDifferent = 0D;
            this.numericOnTime.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.numericOnTime.Name = "numericOnTime";
            this.numericOnTime.TabStop = false;
            this.numericOnTime.UserClass = IxroNix.Data.PLC.UserClass.Engineer;
            this.numericOnTime.ValueChanged += new System.EventHandler(this.numericOnTime_ValueChanged);
            // 
            // Timer1
            // 
            this.Timer1.Enabled = true;
            this.Timer1.Tick += new System.EventHandler(this.Timer1_Tick);
            // 
            // PulseForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanelMain);
            this.Name = "PulseForm";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.PulseForm_FormClosed);
            this.tableLayoutPanelMain.ResumeLayout(false);
            this.tableLayoutPanelMain.PerformLayout();
            this.groupBoxAlarm.ResumeLayout(false);
            this.groupBoxAlarm.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.groupBoxWaveform.ResumeLayout(false);
            this.tableLayoutPanelWaveform.ResumeLayout(false);
            this.tableLayoutPanelWaveform.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericCloseVoltage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericStroke)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericCloseRamp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericOpenRamp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.groupBoxHeater.ResumeLayout(false);
            this.tableLayoutPanelHeater.ResumeLayout(false);
            this.tableLayoutPanelHeater.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericTemperatureSV)).EndInit();
            this.groupBoxValve.ResumeLayout(false);
            this.tableLayoutPanelValve.ResumeLayout(false);
            this.tableLayoutPanelValve.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericOffTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericDispenseCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericOnTime)).EndInit();
            this.ResumeLayout(false);

        }

        internal System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
        internal System.Windows.Forms.GroupBox groupBoxAlarm;
        internal System.Windows.Forms.TextBox textBoxAlarm;
        internal System.Windows.Forms.StatusStrip statusStrip1;
        internal System.Windows.Forms.ToolStripStatusLabel toolStripStatusOpenNum;
        internal System.Windows.Forms.ToolStripStatusLabel toolStripStatusCloseNum;
        internal System.Windows.Forms.ToolStripStatusLabel toolStripStatusRunTime;
        internal System.Windows.Forms.ToolStripStatusLabel toolStripStatusShotsCount;
        internal System.Windows.Forms.GroupBox groupBoxWaveform;
        internal System.Windows.Forms.TableLayoutPanel tableLayoutPanelWaveform;
        internal IxroNix.Control.Control.MyNumericUpDown numericCloseVoltage;
        internal IxroNix.Control.Control.MyNumericUpDown numericStroke;
        internal IxroNix.Control.Control.MyNumericUpDown numericCloseRamp;
        internal IxroNix.Control.Control.MyNumericUpDown numericOpenRamp;
        internal System.Windows.Forms.Label labelCloseRamp;
        internal System.Windows.Forms.Label labelOpenRamp;
        internal System.Windows.Forms.Label labelCloseVoltage;
        internal System.Windows.Forms.Label labelStroke;
        internal System.Windows.Forms.Label labelStrokeUnit;
        internal System.Windows.Forms.Label labelOpenRampUnit;
        internal System.Windows.Forms.Label labelCloseVoltageUnit;
        internal System.Windows.Forms.Label labelCloseRampUnit;
        internal System.Windows.Forms.PictureBox pictureBox1;
        internal System.Windows.Forms.GroupBox groupBoxHeater;
        internal System.Windows.Forms.TableLayoutPanel tableLayoutPanelHeater;
        internal System.Windows.Forms.Label labelStackTemperature;
        internal System.Windows.Forms.Label labelTemperature;
        internal IxroNix.Control.Control.MyButton buttonHeater;
        internal System.Windows.Forms.Label labelTemperatureSV;
        internal IxroNix.Control.Control.MyNumericUpDown numericTemperatureSV;
        internal System.Windows.Forms.Label labelTemperatureSVUnit;
        internal System.Windows.Forms.TextBox textBoxTemperature;
        internal System.Windows.Forms.Label labelTemperatureUnit;
        internal System.Windows.Forms.Label labelHeater;
        internal System.Windows.Forms.TextBox textBoxStackTemperature;
        internal System.Windows.Forms.Label labelStackTemperatureUnit;
        internal System.Windows.Forms.GroupBox groupBoxValve;
        internal System.Windows.Forms.TableLayoutPanel tableLayoutPanelValve;
        internal System.Windows.Forms.Label labelOnTime;
        internal IxroNix.Control.Control.MyRadioButton radioButtonTimed;
        internal System.Windows.Forms.Label labelOffTime;
        internal System.Windows.Forms.Label labelOnTimeUnit;
        internal IxroNix.Control.Control.MyNumericUpDown numericOffTime;
        internal IxroNix.Control.Control.MyRadioButton radioButtonContinuous;
        internal IxroNix.Control.Control.MyRadioButton radioButtonPurge;
        internal IxroNix.Control.Control.MyButton buttonValve;
        internal IxroNix.Control.Control.MyButton buttonPower;
        internal System.Windows.Forms.Label labelFrequency;
        internal System.Windows.Forms.TextBox textBoxFrequency;
        internal System.Windows.Forms.Label labelFrequencyUnit;
        internal System.Windows.Forms.Label labelOffTimeUnit;
        internal System.Windows.Forms.Label labelDispenseCount;
        internal IxroNix.Control.Control.MyNumericUpDown numericDispenseCount;
        internal System.Windows.Forms.Label labelDispenseCountUnit;
        internal System.Windows.Forms.Label labelCycle;
        internal System.Windows.Forms.TextBox textBoxCycle;
        internal System.Windows.Forms.Label labelCycleUnit;
        private System.Windows.Forms.Timer Timer1;
        private System.Windows.Forms.ToolTip toolTip1;
        internal IxroNix.Control.Control.MyNumericUpDown numericOnTime;
    }
}
