/*
 * A WinForms panel that shows and edits one pulse valve's settings in a grid of labels and numeric
 * fields. Init takes a Vermes object and points six editable inputs and three read-only displays
 * at its registers. It then subscribes to the valve's ParameterChange event, which copies the
 * valve's current limits into the Rising, Falling and OpenTime inputs. Until Init runs, every
 * field keeps the designer address of 0 and VermesValve is null. The panel also repaints itself
 * from the shared BaseTheme colours whenever the global theme changes.
 */
using IxroNix.Communication.PulseValve;
using IxroNix.Control.Control;
using IxroNix.Control.Main;
using IxroNix.Data.PLC;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxroNix.Communication.Control
{
    public class VermesControl : UserControl
    {
        /// <summary>
        /// Null until Init runs; ShowValue2Show reads the live limits from it on every parameter
        /// change.
        /// </summary>
        public IxroNix.Communication.PulseValve.Vermes VermesValve;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        public System.Windows.Forms.Label label72;
        public System.Windows.Forms.Label label90;
        public System.Windows.Forms.Label label80;
        public IxroNix.Control.Control.PLCNumInput Rising;
        public IxroNix.Control.Control.PLCNumInput Falling;
        public IxroNix.Control.Control.PLCNumInput OpenTime;
        public System.Windows.Forms.Label label81;
        public System.Windows.Forms.Label label75;
        public System.Windows.Forms.Label label1;
        public System.Windows.Forms.Label label2;
        public IxroNix.Control.Control.PLCNumInput Delay;
        public System.Windows.Forms.Label label3;
        public System.Windows.Forms.Label label4;
        public IxroNix.Control.Control.PLCNumInput NeedleLift;
        public System.Windows.Forms.Label label5;
        public System.Windows.Forms.Label label6;
        public IxroNix.Control.Control.PLCNumInput NumberofPulses;
        public System.Windows.Forms.Label label8;
        public System.Windows.Forms.Label label9;
        public IxroNix.Control.Control.PLCNumShow ActTemperature;
        public System.Windows.Forms.Label label11;
        public IxroNix.Control.Control.PLCNumShow HotTemperature;
        public System.Windows.Forms.Label label10;
        public System.Windows.Forms.Label label7;
        public IxroNix.Control.Control.PLCNumShow Cycles;
        public System.Windows.Forms.Label label12;
 
        public VermesControl()
        {

            InitializeComponent();
            // Subscribes to a static event; Dispose detaches the handler, so the theme source
            // does not keep a disposed panel.
            BaseTheme.ThemeChage += OnThemeChanged;
        }

        /// <summary>
        /// The theme argument is ignored; both colours are read from BaseTheme's static properties
        /// instead.
        /// </summary>
        private void OnThemeChanged(BaseTheme.ThemeType d)
        {

            BackColor = BaseTheme.FormBackColor;
            ForeColor = BaseTheme.FormForeColor;
        }

        /// <summary>
        /// Reads and writes the process-wide theme rather than a per-panel value, so one panel's
        /// setting affects every themed control.
        /// </summary>
        public BaseTheme.ThemeType CurrTheme
        {
            get
            {

                return BaseTheme.CurrTheme;
            }
            set
            {

                // Outside design mode, assigning a theme here is silently ignored. Assigning the
                // value already in use is ignored too.
                if (CurrTheme != value && Base.IsDesignMode)
                {
                    BaseTheme.CurrTheme = value;
                }
            }
        }


        public void Init(IxroNix.Communication.PulseValve.Vermes VermesValve)
        {

            // Kept so the ParameterChange handler can read limits later without the event
            // argument.
            this.VermesValve = VermesValve;
            // Each input is pointed at the controller address of its valve register.
            Rising.Addr = VermesValve.U_Rising.Addr;
            OpenTime.Addr = VermesValve.U_OpenTime.Addr;
            Falling.Addr = VermesValve.U_Falling.Addr;
            NeedleLift.Addr = VermesValve.U_NeedleLift.Addr;
            NumberofPulses.Addr = VermesValve.U_NumberofPulses.Addr;
            Delay.Addr = VermesValve.U_Delay.Addr;
            // Temperatures and the cycle count go to PLCNumShow fields, which the designer sets up
            // as display-only with Common user class.
            HotTemperature.Addr = VermesValve.S_HotTemperature.Addr;
            ActTemperature.Addr = VermesValve.S_ActTemperature.Addr;
            Cycles.Addr = VermesValve.D_Cycles.Addr;

            this.VermesValve.ParameterChange += ShowValue2Show;
               
        }

        /// <summary>
        /// Only the Rising and Falling bounds and the OpenTime maximum follow the valve. The other
        /// inputs keep their designer ranges, such as Delay 0.1–1000 and NumberofPulses 0–32000.
        /// </summary>
        private void ShowValue2Show(Vermes d)
        {

            // Each bound is written only when it differs. For example, if RisingMax becomes 250
            // while the others are unchanged, only Rising.Maximum is assigned.
            if (Rising.Minimum != VermesValve.RisingMin)
                Rising.Minimum = VermesValve.RisingMin;
            if (Falling.Minimum != VermesValve.FallingMin)
                Falling.Minimum = VermesValve.FallingMin;
            if (Rising.Maximum != VermesValve.RisingMax)
                Rising.Maximum = VermesValve.RisingMax;
            if (Falling.Maximum != VermesValve.FallingMax)
                Falling.Maximum = VermesValve.FallingMax;
            if (OpenTime.Maximum != VermesValve.OpenTimeMax)
                OpenTime.Maximum = VermesValve.OpenTimeMax;
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {

            // InitializeComponent here never assigns components, so this branch runs only if it is
            // set elsewhere.
            if (disposing && (components != null))
            {

                components.Dispose();
            }
            if (disposing)
                BaseTheme.ThemeChage -= OnThemeChanged;
            // Runs after the theme handler is removed, so a theme change during teardown cannot
            // reach the disposed panel.
            base.Dispose(disposing);
        }

        #region Microsoft.NET 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VermesControl));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.Cycles = new IxroNix.Control.Control.PLCNumShow();
            this.label12 = new System.Windows.Forms.Label();
            this.label72 = new System.Windows.Forms.Label();
            this.label90 = new System.Windows.Forms.Label();
            this.label80 = new System.Windows.Forms.Label();
            this.Rising = new IxroNix.Control.Control.PLCNumInput();
            this.Falling = new IxroNix.Control.Control.PLCNumInput();
            this.OpenTime = new IxroNix.Control.Control.PLCNumInput();
            this.label81 = new System.Windows.Forms.Label();
            this.label75 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.Delay = new IxroNix.Control.Control.PLCNumInput();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.NeedleLift = new IxroNix.Control.Control.PLCNumInput();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.NumberofPulses = new IxroNix.Control.Control.PLCNumInput();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.ActTemperature = new IxroNix.Control.Control.PLCNumShow();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.HotTemperature = new IxroNix.Control.Control.PLCNumShow();
            this.label11 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.Cycles, 1, 8);
            this.tableLayoutPanel1.Controls.Add(this.label12, 0, 8);
            this.tableLayoutPanel1.Controls.Add(this.label72, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label90, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.label80, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.Rising, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.Falling, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.OpenTime, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.label81, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.label75, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.label1, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.Delay, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.label3, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.label4, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.NeedleLift, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.label5, 2, 4);
            this.tableLayoutPanel1.Controls.Add(this.label6, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.NumberofPulses, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.label7, 2, 5);
            this.tableLayoutPanel1.Controls.Add(this.label8, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.ActTemperature, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.label9, 2, 6);
            this.tableLayoutPanel1.Controls.Add(this.label10, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this.HotTemperature, 1, 7);
            this.tableLayoutPanel1.Controls.Add(this.label11, 2, 7);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // Cycles
            // 
            this.Cycles.Addr = 0;
            resources.ApplyResources(this.Cycles, "Cycles");
            this.Cycles.BackColor = System.Drawing.Color.DimGray;
            this.Cycles.DecimalPlaces = ((ushort)(0));
            this.Cycles.Door = false;
            this.Cycles.ProgramNum = 0;
            this.Cycles.DTType = IxroNix.Data.PLC.DT_Type.Thirty_Two_Bit_Unsigned_Integer;
            this.Cycles.EEnabled = true;
            this.Cycles.ForeColor = System.Drawing.Color.White;
            this.Cycles.Home = false;
            this.Cycles.Man = false;
            this.Cycles.UnitNum = 0;
            this.Cycles.Name = "Cycles";
            this.Cycles.ShowMode = IxroNix.Data.PLC.ShowModeEnum.SHOW1;
            this.Cycles.TabStop = false;
            this.Cycles.Type = IxroNix.Data.PLC.Data_Type.U32;
            this.Cycles.UserClass = IxroNix.Data.PLC.UserClass.Common;
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // label72
            // 
            resources.ApplyResources(this.label72, "label72");
            this.label72.Name = "label72";
            // 
            // label90
            // 
            resources.ApplyResources(this.label90, "label90");
            this.label90.Name = "label90";
            // 
            // label80
            // 
            resources.ApplyResources(this.label80, "label80");
            this.label80.Name = "label80";
            // 
            // Rising
            // 
            this.Rising.Addr = 0;
            this.Rising.AddrMaxMin = -2;
            resources.ApplyResources(this.Rising, "Rising");
            this.Rising.BackColor = System.Drawing.Color.DodgerBlue;
            this.Rising.DecimalPlaces = ((ushort)(2));
            this.Rising.Door = false;
            this.Rising.ProgramNum = 0;
            this.Rising.DTType = IxroNix.Data.PLC.DT_Type.Sixteen_Bit_Unsigned_Integer;
            this.Rising.EEnabled = true;
            this.Rising.ForeColor = System.Drawing.Color.White;
            this.Rising.Home = false;
            this.Rising.LogName = "Rising";
            this.Rising.Man = false;
            this.Rising.UnitNum = 0;
            this.Rising.MaxDifferent = ((double)(0));
            this.Rising.Maximum = ((double)(100));
            this.Rising.Minimum = ((double)(0));
            this.Rising.Name = "Rising";
            this.Rising.ShowMode = IxroNix.Data.PLC.ShowModeEnum.SHOW1;
            this.Rising.TabStop = false;
            this.Rising.Type = IxroNix.Data.PLC.Data_Type.U32;
            this.Rising.UserClass = IxroNix.Data.PLC.UserClass.Admin;
            this.Rising.WriteEnabled = true;
            // 
            // Falling
            // 
            this.Falling.Addr = 0;
            this.Falling.AddrMaxMin = -2;
            resources.ApplyResources(this.Falling, "Falling");
            this.Falling.BackColor = System.Drawing.Color.DodgerBlue;
            this.Falling.DecimalPlaces = ((ushort)(2));
            this.Falling.Door = false;
            this.Falling.ProgramNum = 0;
            this.Falling.DTType = IxroNix.Data.PLC.DT_Type.Sixteen_Bit_Unsigned_Integer;
            this.Falling.EEnabled = true;
            this.Falling.ForeColor = System.Drawing.Color.White;
            this.Falling.Home = false;
            this.Falling.LogName = "Falling";
            this.Falling.Man = false;
            this.Falling.UnitNum = 0;
            this.Falling.MaxDifferent = ((double)(0));
            this.Falling.Maximum = ((double)(100));
            this.Falling.Minimum = ((double)(0));
            this.Falling.Name = "Falling";
            this.Falling.ShowMode = IxroNix.Data.PLC.ShowModeEnum.SHOW1;
            this.Falling.TabStop = false;
            this.Falling.Type = IxroNix.Data.PLC.Data_Type.U32;
            this.Falling.UserClass = IxroNix.Data.PLC.UserClass.Admin;
            this.Falling.WriteEnabled = true;
            // 
            // OpenTime
            // 
            this.OpenTime.Addr = 0;
            this.OpenTime.AddrMaxMin = -2;
            resources.ApplyResources(this.OpenTime, "OpenTime");
            this.OpenTime.BackColor = System.Drawing.Color.DodgerBlue;
            this.OpenTime.DecimalPlaces = ((ushort)(2));
            this.OpenTime.Door = false;
            this.OpenTime.ProgramNum = 0;
            this.OpenTime.DTType = IxroNix.Data.PLC.DT_Type.Sixteen_Bit_Unsigned_Integer;
            this.OpenTime.EEnabled = true;
            this.OpenTime.ForeColor = System.Drawing.Color.White;
            this.OpenTime.Home = false;
            this.OpenTime.LogName = "OpenTime";
            this.OpenTime.Man = false;
            this.OpenTime.UnitNum = 0;
            this.OpenTime.MaxDifferent = ((double)(0));
            this.OpenTime.Maximum = ((double)(100));
            this.OpenTime.Minimum = ((double)(0));
            this.OpenTime.Name = "OpenTime";
            this.OpenTime.ShowMode = IxroNix.Data.PLC.ShowModeEnum.SHOW1;
            this.OpenTime.TabStop = false;
            this.OpenTime.Type = IxroNix.Data.PLC.Data_Type.U32;
            this.OpenTime.UserClass = IxroNix.Data.PLC.UserClass.Admin;
            this.OpenTime.WriteEnabled = true;
            // 
            // label81
            // 
            resources.ApplyResources(this.label81, "label81");
            this.label81.Name = "label81";
            // 
            // label75
            // 
            resources.ApplyResources(this.label75, "label75");
            this.label75.Name = "label75";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // Delay
            // 
            this.Delay.Addr = 0;
            this.Delay.AddrMaxMin = -2;
            resources.ApplyResources(this.Delay, "Delay");
            this.Delay.BackColor = System.Drawing.Color.DodgerBlue;
            this.Delay.DecimalPlaces = ((ushort)(1));
            this.Delay.Door = false;
            this.Delay.ProgramNum = 0;
            this.Delay.DTType = IxroNix.Data.PLC.DT_Type.Sixteen_Bit_Unsigned_Integer;
            this.Delay.EEnabled = true;
            this.Delay.ForeColor = System.Drawing.Color.White;
            this.Delay.Home = false;
            this.Delay.LogName = "Delay";
            this.Delay.Man = false;
            this.Delay.UnitNum = 0;
            this.Delay.MaxDifferent = ((double)(0));
            this.Delay.Maximum = ((double)(1000));
            this.Delay.Minimum = ((double)(0.1));
            this.Delay.Name = "Delay";
            this.Delay.ShowMode = IxroNix.Data.PLC.ShowModeEnum.SHOW1;
            this.Delay.TabStop = false;
            this.Delay.Type = IxroNix.Data.PLC.Data_Type.U32;
            this.Delay.UserClass = IxroNix.Data.PLC.UserClass.Admin;
            this.Delay.WriteEnabled = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // NeedleLift
            // 
            this.NeedleLift.Addr = 0;
            this.NeedleLift.AddrMaxMin = -2;
            resources.ApplyResources(this.NeedleLift, "NeedleLift");
            this.NeedleLift.BackColor = System.Drawing.Color.DodgerBlue;
            this.NeedleLift.DecimalPlaces = ((ushort)(0));
            this.NeedleLift.Door = false;
            this.NeedleLift.ProgramNum = 0;
            this.NeedleLift.DTType = IxroNix.Data.PLC.DT_Type.Sixteen_Bit_Unsigned_Integer;
            this.NeedleLift.EEnabled = true;
            this.NeedleLift.ForeColor = System.Drawing.Color.White;
            this.NeedleLift.Home = false;
            this.NeedleLift.LogName = "NeedleLift";
            this.NeedleLift.Man = false;
            this.NeedleLift.UnitNum = 0;
            this.NeedleLift.MaxDifferent = ((double)(0));
            this.NeedleLift.Maximum = ((double)(100));
            this.NeedleLift.Minimum = ((double)(1));
            this.NeedleLift.Name = "NeedleLift";
            this.NeedleLift.ShowMode = IxroNix.Data.PLC.ShowModeEnum.SHOW1;
            this.NeedleLift.TabStop = false;
            this.NeedleLift.Type = IxroNix.Data.PLC.Data_Type.U32;
            this.NeedleLift.UserClass = IxroNix.Data.PLC.UserClass.Admin;
            this.NeedleLift.WriteEnabled = true;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // NumberofPulses
            // 
            this.NumberofPulses.Addr = 0;
            this.NumberofPulses.AddrMaxMin = -2;
            resources.ApplyResources(this.NumberofPulses, "NumberofPulses");
            this.NumberofPulses.BackColor = System.Drawing.Color.DodgerBlue;
            this.NumberofPulses.DecimalPlaces = ((ushort)(0));
            this.NumberofPulses.Door = false;
            this.NumberofPulses.ProgramNum = 0;
            this.NumberofPulses.DTType = IxroNix.Data.PLC.DT_Type.Sixteen_Bit_Unsigned_Integer;
            this.NumberofPulses.EEnabled = true;
            this.NumberofPulses.ForeColor = System.Drawing.Color.White;
            this.NumberofPulses.Home = false;
            this.NumberofPulses.LogName = "NumberofPulses";
            this.NumberofPulses.Man = false;
            this.NumberofPulses.UnitNum = 0;
            this.NumberofPulses.MaxDifferent = ((double)(0));
            this.NumberofPulses.Maximum = ((double)(32000));
            this.NumberofPulses.Minimum = ((double)(0));
            this.NumberofPulses.Name = "NumberofPulses";
            this.NumberofPulses.ShowMode = IxroNix.Data.PLC.ShowModeEnum.SHOW1;
            this.NumberofPulses.TabStop = false;
            this.NumberofPulses.Type = IxroNix.Data.PLC.Data_Type.U32;
            this.NumberofPulses.UserClass = IxroNix.Data.PLC.UserClass.Admin;
            this.NumberofPulses.WriteEnabled = true;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // ActTemperature
            // 
            this.ActTemperature.Addr = 0;
            resources.ApplyResources(this.ActTemperature, "ActTemperature");
            this.ActTemperature.BackColor = System.Drawing.Color.DimGray;
            this.ActTemperature.DecimalPlaces = ((ushort)(0));
            this.ActTemperature.Door = false;
            this.ActTemperature.ProgramNum = 0;
            this.ActTemperature.DTType = IxroNix.Data.PLC.DT_Type.Sixteen_Bit_Signed_Integer;
            this.ActTemperature.EEnabled = true;
            this.ActTemperature.ForeColor = System.Drawing.Color.White;
            this.ActTemperature.Home = false;
            this.ActTemperature.Man = false;
            this.ActTemperature.UnitNum = 0;
            this.ActTemperature.Name = "ActTemperature";
            this.ActTemperature.ShowMode = IxroNix.Data.PLC.ShowModeEnum.SHOW1;
            this.ActTemperature.TabStop = false;
            this.ActTemperature.Type = IxroNix.Data.PLC.Data_Type.U32;
            this.ActTemperature.UserClass = IxroNix.Data.PLC.UserClass.Common;
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // HotTemperature
            // 
            this.HotTemperature.Addr = 0;
            resources.ApplyResources(this.HotTemperature, "HotTemperature");
            this.HotTemperature.BackColor = System.Drawing.Color.DimGray;
            this.HotTemperature.DecimalPlaces = ((ushort)(0));
            this.HotTemperature.Door = false;
            this.HotTemperature.ProgramNum = 0;
            this.HotTemperature.DTType = IxroNix.Data.PLC.DT_Type.Sixteen_Bit_Signed_Integer;
            this.HotTemperature.EEnabled = true;
            this.HotTemperature.ForeColor = System.Drawing.Color.White;
            this.HotTemperature.Home = false;
            this.HotTemperature.Man = false;
            this.HotTemperature.UnitNum = 0;
            this.HotTemperature.Name = "HotTemperature";
            this.HotTemperature.ShowMode = IxroNix.Data.PLC.ShowModeEnum.SHOW1;
            this.HotTemperature.TabStop = false;
            this.HotTemperature.Type = IxroNix.Data.PLC.Data_Type.U32;
            this.HotTemperature.UserClass = IxroNix.Data.PLC.UserClass.Common;
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // VermesControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.Controls.Add(this.tableLayoutPanel1);
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "VermesControl";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
