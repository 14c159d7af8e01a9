using IxroNix.Communication.Meter;
using IxroNix.Communication.Modbus;
using IxroNix.Communication.Motor;
using IxroNix.Communication.Valve;
using IxroNix.Communication.Weigh;
using StandIn;
using System;
using System.Collections;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace IxroNix.Communication.Tests
{
    public sealed class ModbusTests : IDisposable
    {
        private readonly Line _line = new Line();
        private readonly ModbusSlave _slave;
        private readonly ModbusRTU _master;

        public ModbusTests()
        {
            // Units 1 and 2 are the ones whose tables the tests reach through Slaves.
            _slave = new ModbusSlave(_line.Device, 1, 2);
            _master = new ModbusRTU(_line.Driver);
            _master.ModbusOpen();
        }

        public void Dispose()
        {
            // The timer is stopped before Close; the encoder test shows this timer polling the
            // slave.
            _master.Time.Stop();
            _master.Close();
            _slave.Dispose();
            _line.Dispose();
        }

        [Fact]
        public void CrcOfAKnownFrame()
        {
            // This is the request frame for function 3 (read holding registers) to unit 1, start
            // 0x0010, quantity 2. The expected CRC bytes are in wire order, low byte first.
            Assert.Equal(new byte[] { 0xC5, 0xCE }, ModbusRTU.CRC16(new byte[] { 0x01, 0x03, 0x00, 0x10, 0x00, 0x02 }));
        }

        [Fact]
        public void EveryFunctionReadsAndWritesTheSlave()
        {
            Assert.True(_master.IsOpen);
            Assert.True(_master.WriteSingleCoil(1, 5, true));
            // The single-coil write to address 5 of unit 1 is checked in the slave's own table.
            Assert.True(_slave.Slaves[1].Coils[5]);
            bool[] coils = { true, false, true, true, false, false, false, true, false, true };
            Assert.True(_master.WriteMultipleCoils(1, 10, coils));
            // Ten coils written from address 10 are read back, with BitArray index 0 holding coil
            // 10.
            BitArray read = _master.ReadCoils(1, 10, 10);
            Assert.Equal(coils, Enumerable.Range(0, 10).Select(i => read[i]));

            _slave.Slaves[2].Inputs[3] = true;
            // Inputs 2 and 3 of unit 2 are read, and only input 3 was set, so only the second bit
            // is true.
            Assert.Equal(new[] { false, true }, Enumerable.Range(0, 2).Select(i => _master.ReadInputs(2, 2, 2)[i]));

            Assert.True(_master.WriteSingleRegister(1, 7, 300));
            Assert.True(_master.WriteMultipleRegisters(1, 8, new ushort[] { 1, 0xABCD, 3 }));
            // The single write at 7 and the multiple write at 8..10 read back as one block of
            // four. The value 0xABCD checks that a value above 0x7FFF keeps its high bit.
            Assert.Equal(new ushort[] { 300, 1, 0xABCD, 3 }, _master.ReadHoldingRegisters(1, 7, 4));
            Assert.Equal(new ushort[] { 1, 0xABCD, 3 }, _slave.Slaves[1].Holding.Skip(8).Take(3));

            _slave.Slaves[2].InputRegisters[4] = 4242;
            Assert.Equal(new ushort[] { 4242 }, _master.ReadInputRegisters(2, 4, 1));
        }

        /// <summary>
        /// Runs call with the device end answered by hand: once the request (requestLength bytes)
        /// is in, each chunk goes out 20 ms after the one before, and the reply ends in its CRC.
        /// </summary>
        private T AnswerByHand<T>(Func<T> call, int requestLength, params byte[][] chunks)
        {
            // The slave is disposed so that the device end can be opened here and only the bytes
            // written below answer.
            _slave.Dispose();
            using (var device = new SerialPort(_line.Device, 9600) { ReadTimeout = 2000 })
            {
                device.Open();
                // The call runs on a task because the master waits for its reply while this thread
                // writes it.
                var result = Task.Run(call);
                // The loop reads until all requestLength bytes of the request are in, so the reply
                // cannot start before the request is finished; the bytes read are discarded.
                for (int read = 0; read < requestLength;)
                    read += device.Read(new byte[requestLength], 0, requestLength - read);
                // The CRC covers all chunks joined together and goes out as a last chunk. Every
                // chunk is sent 20 ms after the previous one, so the reply arrives in pieces.
                byte[] reply = chunks.SelectMany(c => c).ToArray();
                foreach (byte[] chunk in chunks.Concat(new[] { ModbusRTU.CRC16(reply) }))
                {
                    device.Write(chunk, 0, chunk.Length);
                    Thread.Sleep(20);
                }
                // Result blocks until the call returns, while the port is still open.
                return result.Result;
            }
        }

        [Fact]
        public void WritesWaitForMoreThanTheFirstByteOfTheReply()
        {
            // Each reply's first chunk holds only the unit id; the rest echoes the function and
            // the address with its quantity or value, e.g. 1, 44 is 300 = 1 × 256 + 44. The
            // request lengths follow Modbus RTU: 10 bytes for two coils (id, function, address 2,
            // quantity 2, byte count, one data byte, CRC 2), 8 for a single register and 11 for
            // one register in a multiple write.
            Assert.True(AnswerByHand(() => _master.WriteMultipleCoils(1, 10, new[] { true, false }), 10,
                new byte[] { 1 }, new byte[] { 15, 0, 10, 0, 2 }));
            Assert.True(AnswerByHand(() => _master.WriteSingleRegister(1, 7, 300), 8,
                new byte[] { 1 }, new byte[] { 6, 0, 7, 1, 44 }));
            Assert.True(AnswerByHand(() => _master.WriteMultipleRegisters(1, 8, new ushort[] { 1 }), 11,
                new byte[] { 1 }, new byte[] { 16, 0, 8, 0, 1 }));
            Assert.False(_master.Alarm);
        }

        [Fact]
        public void BitReadsRejectAnExceptionReply()
        {
            // An exception reply sets the high bit of the function code (0x81 for read coils, 0x82
            // for read inputs) and carries exception code 2. The read returns empty and raises the
            // alarm with AlarmID 1, the unit that answered.
            Assert.Empty(AnswerByHand(() => _master.ReadCoils(1, 0, 8), 8, new byte[] { 1, 0x81, 2 }));
            Assert.True(_master.Alarm);
            Assert.Empty(AnswerByHand(() => _master.ReadInputs(1, 0, 8), 8, new byte[] { 1, 0x82, 2 }));
            Assert.Equal(1, _master.AlarmID);
        }

        [Fact]
        public void SilentSlaveRaisesTheAlarmUntilTheNextGoodReply()
        {
            // Unit 9 is not served, so its read gets no reply: the result is empty, Alarm is true,
            // AlarmID is 9, and the servo built on the master reports Alm too. A write to the same
            // unit fails as well.
            var servo = new A6_ABS(_master);
            Assert.Empty(_master.ReadHoldingRegisters(9, 0, 1));
            Assert.True(_master.Alarm);
            Assert.Equal(9, _master.AlarmID);
            Assert.True(servo.Alm);
            Assert.False(_master.WriteSingleCoil(9, 0, true));

            // One good reply from unit 1 clears Alarm, resets AlarmID to 0 and clears the servo's
            // Alm.
            Assert.Single(_master.ReadHoldingRegisters(1, 0, 1));
            Assert.False(_master.Alarm);
            Assert.Equal(0, _master.AlarmID);
            Assert.False(servo.Alm);
        }

        [Fact]
        public void WeighingSetsTheZeroCoilOfItsChannel()
        {
            var weigh = new ST06D(_master);
            // Zeroing channel 3 of unit 2 sets coil PC1 + 3. A weighing on a master that was never
            // opened returns false.
            Assert.True(weigh.SetZero(2, 3));
            Assert.True(_slave.Slaves[2].Coils[(int)ST06D.CommandCode.PC1 + 3]);
            Assert.False(new ST06D(new ModbusRTU("closed")).SetZero(2, 3));
        }

        [Fact]
        public void ProportionalValveWritesAndReadsPressure()
        {
            var valve = new ProportionalValveEPV(_master);
            // ZeroSet writes 1 to holding register 3, PressureSet writes holding register 0, and
            // PressureGet reads input register 0.
            Assert.True(valve.ZeroSet(1));
            Assert.Equal(1, _slave.Slaves[1].Holding[3]);
            Assert.True(valve.PressureSet(1, 450));
            Assert.Equal(450, _slave.Slaves[1].Holding[0]);
            _slave.Slaves[1].InputRegisters[0] = 437;
            Assert.Equal(437, valve.PressureGet(1));
        }

        [Fact]
        public void DevicesSharingAMasterReapplyTheirOwnLineSettings()
        {
            // Parity stays None: a pseudo-terminal with parity on alters the bytes.
            var valve = new ProportionalValveEPV(_master, 19200, 8, StopBits.Two);
            var weigh = new ST06D(_master);
            // Each device reapplies its own baud rate and stop bits to the shared master before
            // its request. After the valve's call the master runs at 19200 with two stop bits;
            // after the weighing's call it is back at 9600 with one.
            Assert.True(valve.PressureSet(1, 1));
            Assert.Equal(19200, _master.BaudRate);
            Assert.Equal(StopBits.Two, _master.StopBits);
            Assert.True(weigh.SetZero(1, 0));
            Assert.Equal(9600, _master.BaudRate);
            Assert.Equal(StopBits.One, _master.StopBits);
        }

        [Fact]
        public void EncodersCountRevolutionsAndKeepThem()
        {
            // A unique memory name keeps counts stored by other runs out of this one.
            string memory = "Encoders" + Guid.NewGuid().ToString("N");
            var encoders = new BrtEncoderModbus(_master, 2, "Tests", memory);
            int updates = 0;
            encoders.EncoderUpdate += no => updates++;
            var first = _slave.Slaves[1].Holding;

            // The master's timer polls register 0 of slave 1 for encoder 0.
            foreach (ushort position in new ushort[] { 300, 800 })
            {
                // Each position is waited for until the timer has polled it. Going from 300 to 800
                // is 500 counts, under half of the 1024 per revolution that the ToUnit check
                // implies, so Circle stays 0.
                first[0] = position;
                Line.WaitUntil(() => encoders.EncodeValue[0].Value == position);
            }
            Assert.Equal(0, encoders.EncodeValue[0].Circle);
            // A jump past half a revolution is a wrap: forward from 800 to 20, back from 20 to 800.
            first[0] = 20;
            Line.WaitUntil(() => encoders.EncodeValue[0].Value == 20);
            // Going from 800 to 20 is a change of −780, more than 512 in size, so it counts as one
            // revolution forward. The change back from 20 to 800 is +780 and undoes it.
            Assert.Equal(1, encoders.EncodeValue[0].Circle);
            first[0] = 800;
            Line.WaitUntil(() => encoders.EncodeValue[0].Value == 800);
            Assert.Equal(0, encoders.EncodeValue[0].Circle);
            Assert.True(updates > 0);

            first[0] = 100;
            Line.WaitUntil(() => encoders.EncodeValue[0].Value == 100);
            // Zeroing encoder 0 writes 1 to holding register 8 of unit 1, and Circle keeps its
            // value.
            Assert.True(encoders.WriteEncoderZero(0));
            Assert.Equal(1, first[8]);
            Assert.Equal(0, encoders.EncodeValue[0].Circle);
            first[0] = 1020;
            Line.WaitUntil(() => encoders.EncodeValue[0].Value == 1020);
            Assert.True(encoders.WriteEncoderZero(0));
            // Going from 100 to 1020 is +920, a backward wrap, so Circle is −1. ToPls is Circle ×
            // 1024 + Value = −1024 + 1020 = −4, and ToUnit scales that by 20 per 1024 counts.
            Assert.Equal(-1, encoders.EncodeValue[0].Circle);
            Assert.Equal(-4, encoders.EncodeValue[0].ToPls());
            Assert.Equal(-4 / 1024.0 * 20.0, encoders.EncodeValue[0].ToUnit(), 9);

            // Encoder 1 is served by unit 2: its direction goes to holding register 9, and
            // ReadEncoderValue2 reads holding register 25.
            Assert.True(encoders.WriteEncoderDirectiono(1, BrtEncoderModbus.Dir.CCW));
            Assert.Equal(1, _slave.Slaves[2].Holding[9]);
            _slave.Slaves[2].Holding[25] = 77;
            Assert.Equal(77, encoders.ReadEncoderValue2(1));

            // A new instance with the same names starts from the kept counts.
            var again = new BrtEncoderModbus(new ModbusRTU("unused"), 2, "Tests", memory);
            // The new instance's master is never opened, so the −1 and the 1020 come from the kept
            // memory and not from the line.
            Assert.Equal(-1, again.EncodeValue[0].Circle);
            Assert.Equal(1020, again.EncodeValue[0].Value);
        }
    }
}
