/*
 * Shows one pulse valve, held in Valve, and lets the user change its settings. The owner must set
 * Valve before the form loads. OnLoad then calls Valve.Init, fills every control once with
 * ValveStatus_Check, sets Init and starts Timer1, whose ticks repeat ValveStatus_Check to copy the
 * valve's readings into the controls. Edits go the other way: each handler acts only while Init is
 * true and calls a Valve setter; the waveform, mode and count handlers also call ReadyValveStatus
 * when the setter returns true. pictureBox1's Paint handler draws the pulse shape from the same
 * Valve readings.
 */
using IxroNix.Communication.PulseValve;
using IxroNix.Control.Main;
using IxroNix.Control.Forms;
using IxroNix.Control.Control;
using IxroNix.Data;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxroNix.Communication.Control
{
    public partial class PulseForm : PLCForm
    {
        /// <summary>
        /// Set once in the constructor; OnLoad uses it as the window title.
        /// </summary>
        readonly string formName;
        public string FormName { get { return formName; } }
        /// <summary>
        /// Must be assigned before the form loads, because OnLoad calls Valve.Init and every later
        /// handler and refresh reads it.
        /// </summary>
        public EFD_PulseValve Valve;

        /// <summary>
        /// Every edit handler checks this flag, and OnLoad sets it only after the first
        /// ValveStatus_Check. So filling the controls at load sends nothing back to the valve.
        /// </summary>
        public bool Init = false;

        /// <summary>
        /// The font of the picture's labels, made once for every repaint.
        /// </summary>
        private readonly Font pictureFont = new Font("宋体", 9);

        /// <summary>
        /// The Name argument is only stored as the form's title; InitializeComponent builds the
        /// controls and wires their handlers.
        /// </summary>
        public PulseForm(string Name)
        {
            formName = Name;

            InitializeComponent();
        }

        /// <summary>
        /// Timer1 has no Interval set in the designer, so it ticks at the WinForms default of 100
        /// ms. Each tick reads the whole valve state again.
        /// </summary>
        void Timer1_Tick(object sender, EventArgs e)
        {
            ValveStatus_Check();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Text = FormName;
            // The valve is initialised before the first refresh, so the controls start from its
            // state rather than the designer's values.
            Valve.Init();

            ValveStatus_Check();
            Init = true;

            Text = FormName;
            // Polling starts only once the controls are filled and Init is true.
            Timer1.Start();

        }

        void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
            // The drawing size comes from pictureBox1 itself, so the trace rescales whenever the
            // box is resized and repainted.
            PaintPicture(pictureBox1.Width, pictureBox1.Height, e.Graphics);
        }

        void numericOnTime_ValueChanged(object sender, EventArgs e)
        {
            // The decimal value is passed as a double. Its lower limit is OpenRamp + 0.02, set by
            // ValveStatus_Check.
            if (Init)
                if (Valve.SetON_Time(Convert.ToDouble(numericOnTime.Value)))
                {
                    Valve.ReadyValveStatus();
                }

        }

        void off_time_ValueChanged(object sender, EventArgs e)
        {
            // Like the on-time handler, but its lower limit tracks CloseRamp + 0.02. For example,
            // CloseRamp 0.1 gives a minimum of 0.12.
            if (Init)
                if (Valve.SetOFF_Time(Convert.ToDouble(numericOffTime.Value)))
                {
                    Valve.ReadyValveStatus();
                }


        }

        void buttonValve_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Wired to MouseDown: the valve opens while the button is held and closes on MouseUp.
            // The flag and colour are set here at once, so the button does not wait for the next
            // timer tick.
            if (Init & e.Button == MouseButtons.Left)
                if (!Valve.ValveON)
                {
                    Valve.ValveON_OFF(true);
                    {
                        Valve.ValveON = true;
                        buttonValve.BackColor = Color.GreenYellow;
                        Refresh();
                    }
                }
        }

        void buttonValve_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Mirrors MouseDown. A release with any button other than the left one, or while the
            // flag already says closed, sends nothing. The off colour matches the one
            // ValveStatus_Check uses.
            if (Init & e.Button == MouseButtons.Left)
                if (Valve.ValveON)
                {
                    Valve.ValveON_OFF(false);
                    {
                        Valve.ValveON = false;
                        buttonValve.BackColor = SystemColors.Control;
                        Refresh();

                    }
                }
        }

        /// <summary>
        /// The mode buttons have AutoCheck off, so a click does not tick the button. It only asks
        /// the valve to change mode, and the tick appears when ValveStatus_Check reads Valve.Mode
        /// back.
        /// </summary>
        void radioButtonTimed_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (Init)
            {
                if (Valve.SetMode(EFD_PulseValve.ModeType.Timed))
                {
                    Valve.ReadyValveStatus();
                }
            }
        }

        void radioButtonContinuous_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (Init)
            {
                if (Valve.SetMode(EFD_PulseValve.ModeType.Continuous))
                {
                    Valve.ReadyValveStatus();
                }
            }
        }

        void radioButtonPurge_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (Init)
            {
                // The enum member is used as declared, as Purege.
                if (Valve.SetMode(EFD_PulseValve.ModeType.Purege))
                {
                    Valve.ReadyValveStatus();
                }
            }
        }

        void dispensing_num_ValueChanged(object sender, EventArgs e)
        {
            // The decimal is cast straight to ushort. The designer caps this control at 9999,
            // which fits.
            if (Init)
                if (Valve.SetDispenseCount((ushort)numericDispenseCount.Value))
                {
                    Valve.ReadyValveStatus();
                }
        }

        /// <summary>
        /// Toggles power from the current Valve.PowerON reading. Switching off needs a Yes in the
        /// confirmation box; switching on does not. After either switch succeeds, Valve.Init runs
        /// again. Button text and control enabling follow on the next tick.
        /// </summary>
        void Power_Click(object sender, EventArgs e)
        {
            if (Init)
                if (Valve.PowerON)
                {
                    if ((MessageBox.Show("断开脉冲阀电源后编程待重新建立！", "请确认是否要断开脉冲阀电源？"
                        , MessageBoxButtons.YesNo) == DialogResult.Yes))
                    {
                        if (Valve.ValvePowerON_OFF(false))
                        {
                            Valve.Init();
                        }
                    }
                }
                else
                {
                    if (Valve.ValvePowerON_OFF(true))
                    {
                        Valve.Init();
                    }
                }
        }

        /// <summary>
        /// The setter's result is not checked. The button's text and colour change only when
        /// ValveStatus_Check next reads HeaterStatus.
        /// </summary>
        void Heater_ON_Click(object sender, EventArgs e)
        {
            if (Init)
            {
                if (Valve.HeaterStatus == EFD_PulseValve.HeaterStatusType.使能)
                {
                    Valve.SetHeaterMode(EFD_PulseValve.HeaterStatusType.无效);
                }
                else
                {
                    Valve.SetHeaterMode(EFD_PulseValve.HeaterStatusType.使能);
                }
            }
        }

        /// <summary>
        /// Unlike the waveform handlers, this one does not call ReadyValveStatus afterwards.
        /// </summary>
        void Temperature_SV_ValueChanged(object sender, EventArgs e)
        {
            if (Init)
            {
                Valve.SetHeaterTem(Convert.ToDouble(numericTemperatureSV.Value));
            }
        }

        void numericCloseVoltage_ValueChanged(object sender, EventArgs e)
        {
            // Convert.ToUInt16 rounds the decimal to the nearest whole number. The designer limits
            // this control to 20–120.
            if (Init)
                if (Valve.SetCloseVoltage(Convert.ToUInt16(numericCloseVoltage.Value)))
                {
                    Valve.ReadyValveStatus();
                }
        }

        void stroke_ValueChanged(object sender, EventArgs e)
        {
            // Same pattern as the close voltage. The designer range is 20–165, although the
            // picture scales Stroke as a percentage.
            if (Init)
                if (Valve.SetStroke(Convert.ToUInt16(numericStroke.Value)))
                {
                    Valve.ReadyValveStatus();
                }
        }

        void numericOpenRamp_ValueChanged(object sender, EventArgs e)
        {
            // The ramp is sent in thousandths of its displayed unit. For example, 0.25 becomes
            // 250. The designer range 0.1–0.5 gives 100–500, and the refresh can lower the
            // maximum.
            if (Init)
                if (Valve.SetOpenRamp(Convert.ToUInt16(numericOpenRamp.Value * 1000)))
                {
                    Valve.ReadyValveStatus();
                }
        }

        void numericCloseRamp_ValueChanged(object sender, EventArgs e)
        {
            // Scaled the same way as the open ramp: 0.1 becomes 100.
            if (Init)
                if (Valve.SetCloseRamp(Convert.ToUInt16(numericCloseRamp.Value * 1000)))
                {
                    Valve.ReadyValveStatus();
                }
        }

        /// <summary>
        /// Copies every valve reading into the controls. A reading is copied into a numeric control
        /// only when it lies inside that control's current range; otherwise the control keeps its
        /// last value. The whole body is wrapped in one try, so a failure part-way through leaves
        /// the later controls as they were.
        /// </summary>
        void ValveStatus_Check()
        {
            try
            {
                switch (Valve.Mode)
                {
                    case EFD_PulseValve.ModeType.Timed:

                        // Dispense count can be edited only in Timed mode, and only with power on.
                        // The other modes always disable it.
                        numericDispenseCount.EEnabled = Valve.PowerON;
                        radioButtonTimed.Checked = true;
                        radioButtonContinuous.Checked = false;
                        radioButtonPurge.Checked = false;
                        break;
                    case EFD_PulseValve.ModeType.Continuous:
                        numericDispenseCount.EEnabled = false;
                        radioButtonTimed.Checked = false;
                        radioButtonContinuous.Checked = true;
                        radioButtonPurge.Checked = false;
                        break;
                    case EFD_PulseValve.ModeType.Purege:
                        numericDispenseCount.EEnabled = false;
                        radioButtonTimed.Checked = false;
                        radioButtonContinuous.Checked = false;
                        radioButtonPurge.Checked = true;
                        break;
                }

                buttonValve.EEnabled = Valve.PowerON;
                // The time limits depend on the ramps: an on or off time must exceed its ramp by
                // 0.02. For example, OpenRamp 0.1 makes the on-time minimum 0.12. Setting the
                // limits before copying the values lets the range checks below use the new limits.
                numericOffTime.Minimum = (decimal)Valve.CloseRamp + 0.02M;
                numericOnTime.Minimum = (decimal)Valve.OpenRamp + 0.02M;
                if ((Valve.ON_Time >= Convert.ToDouble(numericOnTime.Minimum)) && (Valve.ON_Time <= Convert.ToDouble(numericOnTime.Maximum)))
                    numericOnTime.Value = (decimal)Valve.ON_Time;

                if ((Valve.OFF_Time >= Convert.ToDouble(numericOffTime.Minimum)) && (Valve.OFF_Time <= Convert.ToDouble(numericOffTime.Maximum)))
                    numericOffTime.Value = (decimal)Valve.OFF_Time;
                double cycle = Valve.Cycle;
                double Frequency = Valve.Frequency;
                textBoxCycle.Text = cycle.ToString(EFD_PulseValve.NumberDecimal);
                textBoxFrequency.Text = Frequency.ToString(EFD_PulseValve.NumberDecimal);

                // Here DispenseCount is compared as a decimal against the control's own limits, so
                // a count above 9999 is not shown.
                if (Valve.DispenseCount >= numericDispenseCount.Minimum && Valve.DispenseCount <= numericDispenseCount.Maximum)
                    numericDispenseCount.Value = Valve.DispenseCount;

                switch (Valve.HeaterStatus)
                {
                    case EFD_PulseValve.HeaterStatusType.无效:
                        buttonHeater.Text = "加热器OFF";
                        buttonHeater.BackColor = SystemColors.Control;
                        break;
                    case EFD_PulseValve.HeaterStatusType.使能:
                        buttonHeater.Text = "加热器ON";
                        buttonHeater.BackColor = Color.Red;
                        break;
                }

                double temperature = Valve.Temperature;
                double nozzle = Valve.StackTemperature;


                // TemperatureSV is cast to decimal for the range check, against the designer
                // maximum of 90.
                if ((decimal)Valve.TemperatureSV >= numericTemperatureSV.Minimum && (decimal)Valve.TemperatureSV <= numericTemperatureSV.Maximum)
                    numericTemperatureSV.Value = (decimal)Valve.TemperatureSV;
                textBoxTemperature.Text = temperature.ToString(EFD_PulseValve.NumberDecimal);
                textBoxStackTemperature.Text = nozzle.ToString(EFD_PulseValve.NumberDecimal);

                // Power state decides the button's caption, chosen by comparing
                // Language.CurrentLanguage with the literal shown, and its colour. It also enables
                // or disables all mode and waveform controls together. The valve button is handled
                // separately above.
                if (Valve.PowerON)
                {
                    if (Language.CurrentLanguage == "中文")
                    {
                        buttonPower.Text = "断电";
                    }
                    else
                    {
                        buttonPower.Text = "PowerOFF";
                    }
                    buttonPower.BackColor = Color.Red;
                    radioButtonTimed.EEnabled = true;
                    radioButtonContinuous.EEnabled = true;
                    radioButtonPurge.EEnabled = true;
                    numericOnTime.EEnabled = true;
                    numericOffTime.EEnabled = true;
                    numericOpenRamp.EEnabled = true;
                    numericCloseRamp.EEnabled = true;
                    numericCloseVoltage.EEnabled = true;
                    numericStroke.EEnabled = true;


                }
                else
                {
                    if (Language.CurrentLanguage == "中文")
                    {
                        buttonPower.Text = "通电";
                    }
                    else
                    {
                        buttonPower.Text = "PowerON";
                    }
                    buttonPower.BackColor = SystemColors.Control;

                    radioButtonTimed.EEnabled = false;
                    radioButtonContinuous.EEnabled = false;
                    radioButtonPurge.EEnabled = false;
                    numericOnTime.EEnabled = false;
                    numericOffTime.EEnabled = false;
                    numericOpenRamp.EEnabled = false;
                    numericCloseRamp.EEnabled = false;
                    numericCloseVoltage.EEnabled = false;
                    numericStroke.EEnabled = false;

                }
                // The colour follows Valve.ValveON, which the MouseDown and MouseUp handlers also
                // set directly.
                if (Valve.ValveON)
                {
                    buttonValve.BackColor = Color.GreenYellow;
                }
                else
                {
                    buttonValve.BackColor = SystemColors.Control;
                }

                //开放时间设置放在这
                if (Valve.ON_Time < 0.52)
                    numericOpenRamp.Maximum = (decimal)(Valve.ON_Time - 0.02);
                else
                    numericOpenRamp.Maximum = 0.5M;
                // A zero reading, or one outside the range just set, leaves the control as it is.
                if (Valve.OpenRamp != 0 && (decimal)Valve.OpenRamp >= numericOpenRamp.Minimum && (decimal)Valve.OpenRamp <= numericOpenRamp.Maximum)
                    numericOpenRamp.Value = (decimal)Valve.OpenRamp;


                //关闭时间
                if (Valve.OFF_Time < 0.52)
                    numericCloseRamp.Maximum = (decimal)(Valve.OFF_Time - 0.02);
                else
                    numericCloseRamp.Maximum = Convert.ToDecimal(0.5);
                // Each ramp's maximum is held 0.02 below its time. For example, OFF_Time 0.3 caps
                // CloseRamp at 0.28. From OFF_Time 0.52 upward the cap stays at 0.5, and both
                // branches meet at 0.52.
                if (Valve.CloseRamp != 0 && (decimal)Valve.CloseRamp >= numericCloseRamp.Minimum && (decimal)Valve.CloseRamp <= numericCloseRamp.Maximum)
                    numericCloseRamp.Value = (decimal)Valve.CloseRamp;


                //关阀电压
                if (Valve.CloseVoltage != 0 && Valve.CloseVoltage >= numericCloseVoltage.Minimum && Valve.CloseVoltage <= numericCloseVoltage.Maximum)
                {
                    // A zero reading, or one outside 20–120, leaves the control unchanged.
                    numericCloseVoltage.Value = Valve.CloseVoltage;
                }
                //针行
                if (Valve.Stroke != 0 && Valve.Stroke >= numericStroke.Minimum && Valve.Stroke <= numericStroke.Maximum)
                {
                    // A zero reading, or one outside 20–165, leaves the control unchanged.
                    numericStroke.Value = Valve.Stroke;
                }




                //脉冲记数
                toolStripStatusOpenNum.Text = "OpenNum=" + Valve.OpenNum;
                // Counters and run time are written as raw values with fixed prefixes. Only the
                // run-time prefix depends on the language.
                toolStripStatusCloseNum.Text = "CloseNum=" + Valve.CloseNum;
                if (Language.CurrentLanguage == "中文")
                {
                    toolStripStatusRunTime.Text = "运行时间：" + Valve.RunTime + "S";
                }
                else
                {
                    toolStripStatusRunTime.Text = "RunTime： " + Valve.RunTime + "S";
                }
                toolStripStatusShotsCount.Text = "ShotsCount= " + Valve.ShotsCount;
                // The alarm text replaces the box contents on every tick, so an empty reading
                // clears it.
                textBoxAlarm.Text = Valve.Alarm;

            }
            catch (Exception error)
            {
                // Any failing step ends the refresh for this tick and leaves the later controls
                // unchanged. Only Service users and above see the error, with the timer stopped
                // until the box is closed; everyone else sees nothing.
                if (PLC.User >= PLC.UserClass.Service)
                {
                    Timer1.Stop();
                    MessageBox.Show(error.ToString());
                    Timer1.Start();
                }
            }


        }



        /// <summary>
        /// Plots one pulse cycle inside a 20-pixel margin. A time t maps to x = 20 + t / Cycle ×
        /// (Width − 40). A stroke s maps to y = Height − 20 − s / 100 × (Height − 40). For example,
        /// Width 440, Cycle 1 and OpenRamp 0.1 give x = 60; Height 200 and Stroke 50 give y = 100.
        /// </summary>
        private void PaintPicture(double Width, double Height, Graphics g)
        {
            PointF MyP = new PointF();
            PointF MyPoint2 = new PointF();
            PointF MyPoint1 = new PointF();
            PointF[] myPointf = new PointF[5];

            //一起画个坐标
            MyPoint2.X = 20;
            MyPoint2.Y = 20;
            MyPoint1.X = 20;
            // The vertical axis runs along x = 20 from the top margin down to the baseline.
            MyPoint1.Y = pictureBox1.Height - 20;
            using (var myPen = new Pen(Color.Red))
            {
                g.DrawLine(myPen, MyPoint2, MyPoint1);
            }

            MyP.X = 0;
            MyP.Y = 0;
            using (var myBrush = new SolidBrush(Color.DodgerBlue))
            {
                g.DrawString("阀电压：" + Valve.CloseVoltage + "V！", pictureFont, myBrush, MyP);
            }

            MyPoint2.X = 20;
            MyPoint2.Y = pictureBox1.Height - 20;
            MyPoint1.X = pictureBox1.Width - 20;
            MyPoint1.Y = pictureBox1.Height - 20;
            using (var myPen = new Pen(Color.Red))
            {
                g.DrawLine(myPen, MyPoint2, MyPoint1);
            }
            MyP.X = pictureBox1.Width - 80;
            MyP.Y = pictureBox1.Height - 16;
            using (var myBrush = new SolidBrush(Color.DodgerBlue))
            {
                g.DrawString("周期：" + Valve.Cycle.ToString(EFD_PulseValve.NumberDecimal) + "S。", pictureFont, myBrush, MyP);
            }
            MyP.X = -1;
            // The stroke label sits 5 pixels below the trace's stroke level, using the same y
            // scale as the polyline.
            MyP.Y = pictureBox1.Height - 25 - Valve.Stroke / 100f * (pictureBox1.Height - 40);
            using (var myBrush = new SolidBrush(Color.DodgerBlue))
            {
                g.DrawString(Valve.Stroke + "% 针位", pictureFont, myBrush, MyP);
            }

            // The open-ramp label starts at the x where the trace reaches the baseline.
            MyP.X = (float)(20 + (Valve.OpenRamp / (float)Valve.Cycle) * (pictureBox1.Width - 40));
            MyP.Y = pictureBox1.Height - 16;
            using (var myBrush = new SolidBrush(Color.DodgerBlue))
            {
                g.DrawString("开上升:" + Valve.OpenRamp.ToString(EFD_PulseValve.NumberDecimal) + "S。", pictureFont, myBrush, MyP);
            }
            // This label, and the two after it, are placed relative to the x where the trace
            // returns to stroke level, at ON_Time + CloseRamp.
            MyP.X = (float)(20 + ((Valve.ON_Time + Valve.CloseRamp) / (float)Valve.Cycle) * (pictureBox1.Width - 40));

            MyP.Y = pictureBox1.Height - 35 - Valve.Stroke / 100f * (pictureBox1.Height - 40);
            using (var myBrush = new SolidBrush(Color.DodgerBlue))
            {
                g.DrawString("关下降:" + Valve.CloseRamp.ToString(EFD_PulseValve.NumberDecimal) + "S。", pictureFont, myBrush, MyP);
            }

            MyP.X = (float)(250 + ((Valve.ON_Time + Valve.CloseRamp) / (float)Valve.Cycle) * (pictureBox1.Width - 40));
            MyP.Y = pictureBox1.Height - 36;
            using (var myBrush = new SolidBrush(Color.DodgerBlue))
            {
                g.DrawString("开放时间:" + Valve.ON_Time.ToString(EFD_PulseValve.NumberDecimal) + "S。", pictureFont, myBrush, MyP);
            }

            MyP.X = (float)(100 + ((Valve.ON_Time + Valve.CloseRamp) / (float)Valve.Cycle) * (pictureBox1.Width - 40));
            MyP.Y = (float)(pictureBox1.Height - 16 - Valve.Stroke / 100f * (pictureBox1.Height - 40));
            using (var myBrush = new SolidBrush(Color.DodgerBlue))
            {
                g.DrawString("关闭时间:" + Valve.OFF_Time.ToString(EFD_PulseValve.NumberDecimal) + "S。", pictureFont, myBrush, MyP);
            }

            // The five points trace one cycle. The line starts at stroke level on the axis, falls
            // to the baseline by OpenRamp, and stays there until ON_Time. It climbs back to stroke
            // level at ON_Time + CloseRamp, then runs flat to the right margin.
            myPointf[0].X = 20;
            myPointf[0].Y = pictureBox1.Height - 20 - Valve.Stroke / 100f * (pictureBox1.Height - 40);

            myPointf[1].X = (float)(20 + (Valve.OpenRamp / (float)Valve.Cycle) * (pictureBox1.Width - 40));
            myPointf[1].Y = pictureBox1.Height - 20;

            myPointf[2].X = (float)(20 + (Valve.ON_Time / (float)Valve.Cycle) * (pictureBox1.Width - 40));
            myPointf[2].Y = pictureBox1.Height - 20;

            myPointf[3].X = (float)(20 + ((Valve.ON_Time + Valve.CloseRamp) / (float)Valve.Cycle) * (pictureBox1.Width - 40));
            myPointf[3].Y = pictureBox1.Height - 20 - Valve.Stroke / 100f * (pictureBox1.Height - 40);

            myPointf[4].X = pictureBox1.Width - 20;
            myPointf[4].Y = pictureBox1.Height - 20 - Valve.Stroke / 100f * (pictureBox1.Height - 40);

            // Drawn last, so the green trace lies over the red axes and the labels.
            using (var myPen = new Pen(Color.Green))
            {
                g.DrawLines(myPen, myPointf);
            }
        }

        void PulseForm_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
        }

  
    }
}
