// Stand-in for the ProportionalValve (see README.md, "Stand-ins (stubs/)"). Frames are [length, command code,
// data…]: Reset, ReadParameter, WriteSV, ReadSV and ReadPV are answered in kind, data high byte
// first. It keeps SV and the parameters; PV follows SV.
using System.Collections.Generic;

namespace StandIn
{
    public class ProportionalValveDevice : SerialStandIn
    {
        public readonly ushort[] Parameters = new ushort[256];
        public ushort SV;
        public ushort PV;
        public int Resets;

        public ProportionalValveDevice(string portName) : base(portName)
        {
        }

        protected override int Answer(List<byte> received)
        {
            int length = received[0];
            if (length < 2)
                return 1;
            if (received.Count < length)
                return 0;
            byte command = received[1];
            switch (command)
            {
                case 0x01:
                    Resets++;
                    SV = 0;
                    Send(new byte[] { 3, command, 0 });
                    return length;
                case 0x0D:
                    Reply(command, Parameters[received[2]]);
                    return length;
                case 0x21:
                    SV = (ushort)(received[3] << 8 | received[4]);
                    Reply(command, SV);
                    return length;
                case 0x2F:
                    Reply(command, SV);
                    return length;
                case 0x3F:
                    PV = SV;
                    Reply(command, PV);
                    return length;
                default:
                    return length;
            }
        }

        private void Reply(byte command, ushort value)
        {
            Send(new byte[] { 4, command, (byte)(value >> 8), (byte)value });
        }
    }
}
