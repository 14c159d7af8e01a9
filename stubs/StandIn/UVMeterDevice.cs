// Stand-in for the UV meter (see README.md, "Stand-ins (stubs/)"). Frames are A5 5A, address, length, command…,
// with the Modbus CRC low byte first. 0x01 (hand-connected open) and 0x82 (level-mode valve) are
// answered in 10 bytes with the status in byte 7; 0xC1 starts a check and 0xC2 stops it, answered
// in 12 bytes with the status in byte 9 and, for 0xC2, the energy taken in since the start in
// bytes 6 to 8 (one unit a millisecond).
using IxroNix.Communication.Modbus;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace StandIn
{
    public class UVMeterDevice : SerialStandIn
    {
        public readonly byte Address;
        public readonly byte[] Valves = new byte[256];
        public bool HandConnected;
        private readonly Stopwatch _check = new Stopwatch();

        public UVMeterDevice(string portName, byte address) : base(portName)
        {
            Address = address;
        }

        protected override int Answer(List<byte> received)
        {
            if (received[0] != 0xA5)
                return 1;
            if (received.Count < 4)
                return 0;
            int length = 6 + received[3];
            if (received.Count < length)
                return 0;
            byte[] frame = received.Take(length).ToArray();
            byte[] crc = ModbusRTU.CRC16(frame.Take(length - 2).ToArray());
            if (frame[1] != 0x5A || frame[2] != Address || crc[0] != frame[length - 2] || crc[1] != frame[length - 1])
                return length;
            byte status = 1;
            uint energy = 0;
            switch (frame[4])
            {
                case 0x01:
                    HandConnected = true;
                    break;
                case 0x82:
                    Valves[frame[5]] = frame[6];
                    break;
                case 0xC1:
                    _check.Restart();
                    break;
                case 0xC2:
                    status = (byte)(_check.IsRunning ? 1 : 0);
                    energy = (uint)_check.ElapsedMilliseconds;
                    _check.Reset();
                    break;
                default:
                    status = 0;
                    break;
            }
            List<byte> reply = new List<byte> { 0xA5, 0x5A, Address, frame[3], frame[4], frame[5] };
            if (length == 10)
                reply.AddRange(new byte[] { frame[6], status });
            else
                reply.AddRange(new[] { (byte)(energy >> 16), (byte)(energy >> 8), (byte)energy, status });
            reply.AddRange(ModbusRTU.CRC16(reply));
            Send(reply.ToArray());
            return length;
        }
    }
}
