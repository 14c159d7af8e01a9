/*
 * Exercises a Vermes valve driver and its VermesControl panel over a serial line whose port name
 * is built from a random number, with a VermesValve object answering on the line's device end.
 * Each test gets a new line, device and Vermes from the constructor and tears them down in
 * Dispose. Register values go in through SetRegisters, and the tests check what the device then
 * holds. Reads and panel refreshes happen later, so the tests poll them with Line.WaitUntil.
 */
using IxroNix.Communication.Control;
using IxroNix.Communication.PulseValve;
using IxroNix.Control.Main;
using StandIn;
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace IxroNix.Communication.Tests
{
    /// <summary>
    /// Vermes and VermesControl against the stand-in valve, on a port named "COM" + number in the
    /// current folder. One class, so PLC.Sys.Simulation changes no other test's run; the Windows
    /// Forms tests run one at a time.
    /// </summary>
    [Collection("Windows Forms")]
    public sealed class VermesTests : IDisposable
    {
        /// <summary>
        /// Static, so it carries across test instances: each new Vermes gets an address 20 above
        /// the last one, starting at 1020.
        /// </summary>
        private static int _nextAddress = 1000;
        /// <summary>
        /// Random.Next excludes its upper bound, so the port is COM20000 to COM31999.
        /// </summary>
        private readonly int _number = new Random().Next(20000, 32000);
        private readonly Line _line;
        private readonly VermesValve _device;
        private readonly Vermes _valve;

        public VermesTests()
        {
            _line = new Line("COM" + _number);
            _device = new VermesValve(_line.Device);
            _valve = new Vermes(_number, _nextAddress += 20);
        }

        public void Dispose()
        {
            // The valve is stopped and disposed before the device and line, so it never talks to
            // an end that is already gone.
            _valve.Stop();
            _valve.Dispose();
            _device.Dispose();
            _line.Dispose();
        }

        private void SetRegisters(double rising, double openTime, double falling, int lift, int pulses, double delay)
        {
            _valve.U_Rising.Value = rising;
            _valve.U_OpenTime.Value = openTime;
            _valve.U_Falling.Value = falling;
            _valve.U_NeedleLift.Value = lift;
            _valve.U_NumberofPulses.Value = pulses;
            _valve.U_Delay.Value = delay;
        }

        [Fact]
        public void StartReadsTheParametersAndStopCloses()
        {
            int changes = 0;
            _valve.ParameterChange += v => changes++;
            Assert.True(_valve.Start());
            Assert.True(_valve.IsOpen);
            // ParameterChange is expected exactly once, after Start reads the parameters from the
            // device.
            Assert.Equal(1, changes);
            Assert.Equal(1.5, _valve.Parameter.Rising);
            Assert.Equal(2.5, _valve.Parameter.OpenTime);
            Assert.Equal(50, _valve.Parameter.NeedleLift);
            Assert.Equal(1.2, _valve.Parameter.Delay);
            _valve.Stop();
            Assert.False(_valve.IsOpen);

            // Simulation is a static flag: Start should succeed without opening the port, and the
            // finally block resets the flag so later tests run against the line.
            PLC.Sys.Simulation = true;
            try
            {
                Assert.True(_valve.Start());
                Assert.False(_valve.IsOpen);
            }
            finally
            {
                PLC.Sys.Simulation = false;
            }
        }

        [Fact]
        public void TickPushesChangedRegistersAndReadsTheValveBack()
        {
            _device.Setpoint = 40;
            _device.Cycles = 70000;
            SetRegisters(2.0, 3.0, 1.0, 40, 2, 0.5);
            Assert.True(_valve.Start());
            // The device stores rising and falling in hundredths and open time and delay in
            // tenths, so 2.0, 3.0, 1.0, 40, 2, 0.5 arrive as 200 30 100 40 2 5. The test waits
            // because the write lands after Start returns.
            Line.WaitUntil(() => string.Join(" ", _device.Parameters) == "200 30 100 40 2 5");
            Line.WaitUntil(() => _valve.S_ActTemperature.Value == 40);
            Assert.Equal(40, _valve.S_HotTemperature.Value);
            Assert.Equal(70000, _valve.D_Cycles.Value);
        }

        [Fact]
        public void HotTemperatureIsKeptOnlyWhenTheValveAcknowledges()
        {
            Assert.True(_valve.Start());
            _valve.HotTemperature = 60;
            Assert.Equal(60, _device.Setpoint);
            Assert.Equal(60, _valve.HotTemperature);
            _valve.Stop();
            // Once stopped, the write gets no acknowledgement, so the old 60 stays and the alarm
            // is raised.
            _valve.HotTemperature = 70;
            Assert.Equal(60, _valve.HotTemperature);
            Assert.True(_valve.Alm);
        }

        [Fact]
        public void NeedleLiftBoundsTheParameters()
        {
            var p = new Vermes.ParameterStruct { Rising = 1, OpenTime = 20, Falling = 1, NeedleLift = 0 };
            // Lifts of 0 and 101 are rejected as out of range.
            Assert.False(_valve.SetParameter(p));
            p.NeedleLift = 101;
            Assert.False(_valve.SetParameter(p));
            // A lift above 80 caps the open time at 15, in the register too.
            SetRegisters(1, 20, 1, 85, 1, 1);
            p.NeedleLift = 85;
            Assert.False(_valve.SetParameter(p));
            Assert.Equal(15, _valve.OpenTimeMax);
            Assert.Equal(15, _valve.U_OpenTime.Value);
            // A rejected parameter set sends nothing to the device.
            Assert.Empty(_device.Commands);
        }

        [Fact]
        public void ParametersReachTheValveRoundedToItsUnits()
        {
            _valve.Open();
            var p = new Vermes.ParameterStruct { Rising = 0.29, OpenTime = 2.3, Falling = 0.57, NeedleLift = 5, NumberofPulses = 1, Delay = 0.7 };
            Assert.True(_valve.SetParameter(p));
            // Rounding to units: 0.29 becomes 29 and 0.57 becomes 57 in hundredths, while 2.3
            // becomes 23 and 0.7 becomes 7 in tenths.
            Assert.Equal("29 23 57 5 1 7", string.Join(" ", _device.Parameters));
        }

        [Fact]
        public void ASilentValveTimesOutWhenMadeWithABaudRate()
        {
            // With the device disposed, nothing answers, so the read relies on the timeout of the
            // baud-rate constructor.
            _device.Dispose();
            using (var valve = new Vermes(_number, _nextAddress += 20, 9600))
            {
                valve.Open();
                // The read runs on a task bounded at 5 seconds, so a hang fails the test instead
                // of blocking it; Close comes before the asserts so the port is released either
                // way.
                var read = Task.Run(() => valve.GetHotTemperature());
                bool returned = read.Wait(5000);
                valve.Close();
                Assert.True(returned, "The read did not return.");
                Assert.False(read.Result);
                Assert.True(valve.Alm);
            }
        }

        [Fact]
        public void ValveUpAndDownMakeACycle()
        {
            _valve.Open();
            Assert.True(_valve.ValveUp());
            Assert.True(_valve.ValveDown());
            // One up-and-down pair counts as one cycle; the expected value is a uint to match the
            // device's counter.
            Assert.Equal(1u, _device.Cycles);
        }

        [Fact]
        public void PanelWritesEnteredValuesThatReachTheValve()
        {
            _device.Cycles = 70000;
            SetRegisters(2.0, 3.0, 1.0, 40, 2, 0.5);
            using (var panel = new VermesControl())
            {
                panel.Init(_valve);
                // Init binds each panel field to the register address of the same name on the
                // valve.
                Assert.Equal(_valve.U_Rising.Addr, panel.Rising.Addr);
                Assert.Equal(_valve.D_Cycles.Addr, panel.Cycles.Addr);
                Assert.True(_valve.Start());
                // ParameterChange moved the limits to the valve's needle lift of 50.
                Assert.Equal(0.15, panel.Rising.Minimum);

                panel.Rising.Text = "2.5";
                // OnLeave is protected on Control, so reflection calls it to commit the typed text
                // as if focus had left the field. 2.5 reaches the device as 250.
                typeof(System.Windows.Forms.Control).GetMethod("OnLeave", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(panel.Rising, new object[] { EventArgs.Empty });
                Assert.Equal(2.5, _valve.U_Rising.Value);
                Line.WaitUntil(() => _device.Parameters[0] == 250);

                // The displays keep current on screen (they refresh on the window's timer).
                panel.CreateControl();
                // CreateControl gives the panel a handle so its timer can run, and DoEvents pumps
                // messages inside the wait so the refresh can fire.
                Line.WaitUntil(() =>
                {
                    Application.DoEvents();
                    return panel.Cycles.Text == "70000";
                });
            }
        }
    }
}
