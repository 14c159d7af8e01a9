using IxroNix.Communication.Control;
using IxroNix.Communication.PulseValve;
using StandIn;
using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Mode = IxroNix.Communication.PulseValve.EFD_PulseValve.ModeType;
using Heater = IxroNix.Communication.PulseValve.EFD_PulseValve.HeaterStatusType;

namespace IxroNix.Communication.Tests
{
    public sealed class EfdTests : IDisposable
    {
        private readonly Line _line = new Line();
        private readonly EfdValve _device;
        private readonly EFD_PulseValve _valve;
        private readonly DataReceivedPump _pump;

        public EfdTests()
        {
            _device = new EfdValve(_line.Device);
            _valve = new EFD_PulseValve { PortName = _line.Driver };
            _pump = new DataReceivedPump(_valve);
        }

        public void Dispose()
        {
            _pump.Dispose();
            _valve.Dispose();
            _device.Dispose();
            _line.Dispose();
        }

        [Fact]
        public void InitReadsTheValveAndTheHeater()
        {
            _device.PowerON = true;
            _device.Mode = "Purege";
            _device.HeaterOn = true;
            _device.ShotsCount = 1234;
            Assert.True(_valve.SerialPort_Open());
            Assert.True(_valve.Init());
            Assert.True(_valve.PowerON);
            Assert.Equal(Mode.Purege, _valve.Mode);
            Assert.Equal(0.5, _valve.ON_Time);
            Assert.Equal(1.5, _valve.Cycle);
            Assert.Equal(1.0, _valve.OFF_Time, 9);
            Assert.Equal(1000 / 1.5, _valve.Frequency, 9);
            Assert.Equal(12, _valve.DispenseCount);
            Assert.Equal(50, _valve.Stroke);
            Assert.Equal(0.2, _valve.CloseRamp);
            Assert.Equal(0.1, _valve.OpenRamp);
            Assert.Equal(80, _valve.CloseVoltage);
            Assert.Equal(1, _valve.OpenNum);
            Assert.Equal(2, _valve.CloseNum);
            Assert.Equal(1234UL, _valve.ShotsCount);
            Assert.Equal(Heater.使能, _valve.HeaterStatus);
            Assert.Equal(45.5, _valve.TemperatureSV);
            Assert.Equal(30.0, _valve.Temperature);
            Assert.Equal(28.5, _valve.StackTemperature);
            Assert.False(_valve.ALM);

            // The alarm text changes only after Init, so ReadyAlarm has to fetch it over the line.
            _device.AlarmText = "E05";
            Assert.True(_valve.ReadyAlarm(out string alarm));
            Assert.Equal("E05", alarm);
        }

        [Fact]
        public void SwitchesReachTheValve()
        {
            Assert.True(_valve.SerialPort_Open());
            Assert.True(_valve.SetMode(Mode.Continuous));
            Assert.Equal(Mode.Continuous, _valve.Mode);
            Assert.Equal("Continuous", _device.Mode);
            Assert.True(_valve.ValvePowerON_OFF(true));
            Assert.True(_device.PowerON);
            Assert.True(_valve.ValveON_OFF(true));
            Assert.True(_device.ValveOpen);
            Assert.True(_valve.ValveON_OFF(false));
            Assert.False(_device.ValveOpen);
            Assert.True(_valve.SetHeaterMode(Heater.使能));
            Assert.Equal(Heater.使能, _valve.HeaterStatus);
            Assert.True(_valve.SetHeaterMode(Heater.无效));
            Assert.Equal(Heater.无效, _valve.HeaterStatus);
            Assert.True(_valve.SetDispenseCount(345));
            Assert.Equal(345, _valve.DispenseCount);
            Assert.Equal(345, _device.DispenseCount);
        }

        [Fact]
        public void SettersKeepTheValueTheValveAcknowledges()
        {
            Assert.True(_valve.SerialPort_Open());
            Assert.True(_valve.SetON_Time(0.75));
            Assert.Equal(0.75, _valve.ON_Time);
            Assert.True(_valve.SetOFF_Time(0.25));
            Assert.Equal(0.25, _valve.OFF_Time);
            Assert.True(_valve.SetHeaterTem(55.5));
            Assert.Equal(55.5, _valve.TemperatureSV);
            Assert.True(_valve.SetStroke(60));
            Assert.Equal(60, _valve.Stroke);
            Assert.True(_valve.SetCloseVoltage(90));
            Assert.Equal(90, _valve.CloseVoltage);
            // The ramps are given in thousandths: 150 reads back as OpenRamp 0.15 and 250 as
            // CloseRamp 0.25. The other setters keep the value exactly as given.
            Assert.True(_valve.SetOpenRamp(150));
            Assert.Equal(0.15, _valve.OpenRamp);
            Assert.True(_valve.SetCloseRamp(250));
            Assert.Equal(0.25, _valve.CloseRamp);
        }

        [Fact]
        public void ARetryTakesItsOwnReplyAfterAnErrorReply()
        {
            Assert.True(_valve.SerialPort_Open());
            _valve.RepeatCount = 2;
            _device.ErrorReplies = 1;
            Assert.True(_valve.ReadyValveStatus());
            Assert.False(_valve.ALM);
        }

        [Fact]
        public void ClosedOrSilentValveFails()
        {
            // SerialPort_Open has not been called yet, so both commands fail.
            Assert.False(_valve.SetMode(Mode.Timed));
            Assert.False(_valve.Init());
            _device.Dispose();
            Assert.True(_valve.SerialPort_Open());
            Assert.False(_valve.SetStroke(60));
            Assert.True(_valve.ALM);
        }
    }
}

namespace IxroNix.Communication.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, so the forms here are never shown
    /// in parallel with other tests in "Windows Forms".
    /// </summary>
    [Collection("Windows Forms")]
    public sealed class PulseFormTests : IDisposable
    {
        private readonly Line _line = new Line();
        private readonly EfdValve _device;
        private readonly EFD_PulseValve _valve;
        private readonly DataReceivedPump _pump;
        private readonly PulseForm _form;

        public PulseFormTests()
        {
            _device = new EfdValve(_line.Device) { Mode = "Purege", ShotsCount = 42 };
            _valve = new EFD_PulseValve { PortName = _line.Driver };
            _pump = new DataReceivedPump(_valve);
            Assert.True(_valve.SerialPort_Open());
            // The valve is opened and assigned before Show, so the form loads from a live valve.
            _form = new PulseForm("EFD") { Valve = _valve };
            _form.Show();
        }

        public void Dispose()
        {
            _form.Dispose();
            _pump.Dispose();
            _valve.Dispose();
            _device.Dispose();
            _line.Dispose();
        }

        /// <summary>
        /// Application.DoEvents runs before each check so that any work queued to this thread's
        /// message loop is processed and can reach the controls being checked.
        /// </summary>
        private static void WaitOnScreen(Func<bool> condition) => Line.WaitUntil(() =>
        {
            Application.DoEvents();
            return condition();
        });

        [Fact]
        public void LoadShowsTheValveAndGreysOutAnUnpoweredOne()
        {
            Assert.Equal("EFD", _form.Text);
            Assert.True(_form.radioButtonPurge.Checked);
            // Cycle 1.5 shows as "1.50" and Frequency 1000 / 1.5 as "666.67", both to two
            // decimals.
            Assert.Equal("1.50", _form.textBoxCycle.Text);
            Assert.Equal("666.67", _form.textBoxFrequency.Text);
            Assert.Equal(12, _form.numericDispenseCount.Value);
            Assert.Equal(0.5m, _form.numericOnTime.Value);
            Assert.Equal(45.5m, _form.numericTemperatureSV.Value);
            Assert.Equal("ShotsCount= 42", _form.toolStripStatusShotsCount.Text);
            Assert.Equal("通电", _form.buttonPower.Text);
            Assert.False(_form.numericOnTime.Enabled);
            Assert.False(_form.radioButtonTimed.Enabled);
        }

        [Fact]
        public void HeaterSetpointKeepsItsTenthsAndTheAlarmIsShown()
        {
            // Setting the control is expected to reach the valve with its tenth kept, so 44.5
            // stays 44.5.
            _form.numericTemperatureSV.Value = 44.5m;
            Assert.Equal(44.5, _valve.TemperatureSV);

            _device.AlarmText = "E05";
            // ReadyAlarm runs on the test thread, but the form shows the text later, so the check
            // waits on screen.
            Assert.True(_valve.ReadyAlarm(out _));
            WaitOnScreen(() => _form.textBoxAlarm.Text == "E05");
        }

        /// <summary>
        /// Calls the protected Control handler named by mouseEvent through reflection, passing a
        /// left-button event at (5, 5). Mouse down and mouse up have no public method that raises
        /// them.
        /// </summary>
        private static void LeftButton(string mouseEvent, System.Windows.Forms.Control control) =>
            typeof(System.Windows.Forms.Control).GetMethod(mouseEvent, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });

        [Fact]
        public void ModeButtonAndPowerButtonReachTheValve()
        {
            LeftButton("OnMouseClick", _form.radioButtonContinuous);
            Assert.Equal("Continuous", _device.Mode);
            WaitOnScreen(() => _form.radioButtonContinuous.Checked);

            // After power on, the ON-time input is expected to become enabled and the button text
            // to turn to "断电".
            _form.buttonPower.PerformClick();
            Assert.True(_device.PowerON);
            WaitOnScreen(() => _form.numericOnTime.Enabled && _form.buttonPower.Text == "断电");
        }

        [Fact]
        public void ValveStaysOpenWhileItsButtonIsHeld()
        {
            // Mouse down opens the valve and mouse up closes it, so the valve is open only while
            // the button is held.
            LeftButton("OnMouseDown", _form.buttonValve);
            Assert.True(_device.ValveOpen);
            LeftButton("OnMouseUp", _form.buttonValve);
            Assert.False(_device.ValveOpen);
        }
    }
}
