using IxroNix.Communication.DisController;
using IxroNix.Communication.Meter;
using IxroNix.Communication.Modbus;
using IxroNix.Communication.Valve;
using IxroNix.Communication.VCR;
using IxroNix.Communication.Weigh;
using IxroNix.Data.Main.BaseStructure;
using StandIn;
using System;
using System.Threading;
using Xunit;

namespace IxroNix.Communication.Tests
{
    public class SerialDeviceTests
    {
        /// <summary>
        /// A number from 20000 to 31999 fits in a short and, cast to ushort, in WZA215's
        /// constructor. The wide random range makes it unlikely that two tests pick the same link
        /// name.
        /// </summary>
        private static short ComNumber() => (short)new Random().Next(20000, 32000);

        [Fact]
        public void DispenserControllerTakesEveryCommand()
        {
            using (var line = new Line())
            using (var controller = new ML808GXController(line.Device))
            using (var dispenser = new ML808GX(line.Driver))
            using (new DataReceivedPump(dispenser))
            {
                dispenser.Open();
                Assert.True(dispenser.DI() && dispenser.SE() && dispenser.SS(0, 399) && dispenser.CH(5) && dispenser.TT() && dispenser.MT());
                Assert.True(dispenser.VO(ML808GX.VacType.vac_time) && dispenser.VI(100, 200) && dispenser.AI(ML808GX.AutoAccType.Normal));
                Assert.True(dispenser.AC(ML808GX.AutoAccFactor.Count, 50) && dispenser.DD(5, 0.5, 0.25));
                Assert.True(dispenser.PH(5, 250.5) && dispenser.DH(5, 0.5) && dispenser.SC(7, 100, 1.5, 0, 0));
                Assert.True(dispenser.GH(0, 10, ML808GX.AutoAccState.On, ML808GX.AutoAccMode.Press, ML808GX.AutoAccFactor.Time, 0.5, 10, 20, ML808GX.TM_Mode.Manual));
                Assert.True(dispenser.GD(3, 0, 10, ML808GX.AutoAccState.On, ML808GX.AutoAccMode.Press, ML808GX.AutoAccFactor.Time, 0.5, 10, 20, ML808GX.TM_Mode.Manual));
                Assert.True(dispenser.GE(3) && dispenser.GR() && dispenser.CD());
                Assert.False(dispenser.Alarm);
                // The expected wire text shows the scaling: PH 250.5 becomes PR2505 (tenths) and
                // DH 0.5 becomes TI0500 (thousandths). DD 0.5 and 0.25 become ON05000 and OF02500
                // (ten-thousandths), and SC pressure 100 becomes PR1000. Channels are padded to
                // three digits.
                Assert.Equal(new[]
                {
                    "DI", "SE", "SS000GB399", "CH005", "TT", "MT", "VO1", "VI0100/0200", "AI0", "AI1", "AC20050",
                    "DD005ON05000OF02500", "PH005PR2505", "DH005TI0500", "SC007PR1000TI1500ON00000OF00000",
                    "GH000TO010OP1ME1SE1TI0500CT0010PL0020TM1", "GD003000TO010OP1ME1SE1TI0500CT0010PL0020TM1", "GE003", "GR", "CD"
                }, controller.Commands);

                // AH reads back what PH and DH set on the current channel.
                Assert.True(dispenser.AH());
                Assert.Equal(250.5, dispenser.Press);
                Assert.Equal(0.5, dispenser.Time);

                int sent = controller.Commands.Count;
                Assert.False(dispenser.CH(400));
                Assert.False(dispenser.PH(-1, 100));
                Thread.Sleep(50);
                Assert.Equal(sent, controller.Commands.Count);
            }
        }

        [Fact]
        public void DispenserControllerThatDoesNotAnswerRaisesTheAlarm()
        {
            // Nothing answers on the device end, so DI fails and Alarm is raised.
            using (var line = new Line())
            using (var dispenser = new ML808GX(line.Driver) { ReturnDelay = 50 })
            using (new DataReceivedPump(dispenser))
            {
                dispenser.Open();
                Assert.False(dispenser.DI());
                Assert.True(dispenser.Alarm);
            }
        }

        [Fact]
        public void ProportionalValveAnswersEachCommand()
        {
            using (var line = new Line())
            using (var device = new ProportionalValveDevice(line.Device))
            using (var valve = new ProportionalValve(line.Driver))
            using (new DataReceivedPump(valve))
            {
                valve.Open();
                var data = new Bit16_Base();
                Assert.True(valve.Reset());
                Assert.Equal(1, device.Resets);
                Assert.True(valve.WriteSV(1, 0x1234, ref data));
                Assert.Equal(0x1234, device.SV);
                // data is replaced with a fresh Bit16_Base before each read, so a value left over
                // from the previous call cannot satisfy the check.
                data = new Bit16_Base();
                Assert.True(valve.ReadSV(ref data));
                Assert.Equal(0x1234, data.U.FixedElementField);
                data = new Bit16_Base();
                // PV is expected to equal the SV just written.
                Assert.True(valve.ReadPV(ref data));
                Assert.Equal(0x1234, data.U.FixedElementField);
                device.Parameters[7] = 321;
                Assert.True(valve.ReadParameter(7, ref data));
                Assert.Equal(321, data.U.FixedElementField);
                Assert.False(valve.Alarm);
            }
        }

        [Fact]
        public void ProportionalValveThatDoesNotAnswerRaisesTheAlarmAfterTheLastTry()
        {
            using (var line = new Line())
            using (var valve = new ProportionalValve(line.Driver) { ReturnDelay = 20 })
            using (new DataReceivedPump(valve))
            {
                valve.Open();
                Assert.False(valve.Reset());
                Assert.True(valve.Alarm);
            }
        }

        [Fact]
        public void UvMeterChecksAndReportsItsEnergy()
        {
            using (var line = new Line())
            using (var meter = new UVMeterDevice(line.Device, 3))
            using (var master = new ModbusRTU(line.Driver))
            {
                master.Open();
                var uv = new UV_Meter(master);
                Assert.Equal(1, uv.UV_HandConnectedOpen(3));
                Assert.True(meter.HandConnected);
                Assert.Equal(1, uv.UV_SetLevelModeVlave(3, 2, 1));
                Assert.Equal(1, meter.Valves[2]);
                Assert.Equal(1, uv.UVCheck_Start(3));
                // The energy depends on the time between start and stop, so it is checked in a
                // range after a sleep of about 100 ms.
                Thread.Sleep(100);
                int energy = 0;
                Assert.Equal(1, uv.UVCheck_Stop(3, ref energy));
                Assert.InRange(energy, 90, 5000);

                Assert.Equal(-2, uv.UV_HandConnectedOpen(4));
                master.Close();
                Assert.Equal(-1, uv.UVCheck_Stop(3, ref energy));
            }
        }

        [Fact]
        public void ScaleMeasuresAndZeroes()
        {
            short number = ComNumber();
            // The driver's end is a "COM" + number link in the current folder, which is how WZA215
            // finds it from the number alone.
            using (var line = new Line("COM" + number))
            using (var device = new ScaleDevice(line.Device) { Load = 12.34 })
            using (var scale = new WZA215((ushort)number))
            using (new DataReceivedPump(scale))
            {
                Assert.True(scale.Init());
                scale.Measurement();
                // The weight arrives some time after Measurement, so the test waits for it; after
                // Zero, the next measurement reads 0.
                Line.WaitUntil(() => scale.Weight == 12.34);
                scale.Zero();
                scale.Measurement();
                Line.WaitUntil(() => scale.Weight == 0);
            }
        }

        [Fact]
        public void CodeReaderReadsOnEachTrigger()
        {
            short number = ComNumber();
            using (var line = new Line("COM" + number))
            using (var device = new CodeReaderDevice(line.Device) { Code = "A1B2C3" })
            using (var reader = new VCR.VCR(number))
            using (new DataReceivedPump(reader))
            {
                Assert.True(reader.SerialPort_Open());
                // Send_MD and Send each trigger one read, as the count of 2 shows. Each code is
                // waited for through IsOK and then read from Rxstr.
                reader.Send_MD();
                Line.WaitUntil(() => reader.IsOK);
                Assert.Equal("A1B2C3", reader.Rxstr);
                device.Code = "D4E5";
                reader.Send();
                Line.WaitUntil(() => reader.IsOK);
                Assert.Equal("D4E5", reader.Rxstr);
                Assert.Equal(2, device.Triggers);
            }
        }
    }
}
