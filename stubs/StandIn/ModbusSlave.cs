// Stand-in for the Modbus RTU devices (see README.md, "Stand-ins (stubs/)"): a slave that keeps coils, discrete
// inputs, holding and input registers in memory for each address it serves. It answers function
// codes 1, 2, 3, 4, 5, 6, 15 and 16 with the Modbus CRC, drops a frame whose CRC is wrong, and
// stays silent for an address it does not serve.
using IxroNix.Communication.Modbus;
using System;
using System.Collections.Generic;
using System.Linq;

namespace StandIn
{
    /// <summary>
    /// Address 0, when listed, is answered like any other address; in Modbus it is a broadcast that
    /// slaves obey without replying.
    /// </summary>
    public class ModbusSlave : SerialStandIn
    {
        public class Memory
        {
            public readonly bool[] Coils = new bool[65536];
            public readonly bool[] Inputs = new bool[65536];
            public readonly ushort[] Holding = new ushort[65536];
            public readonly ushort[] InputRegisters = new ushort[65536];
        }

        public readonly Dictionary<byte, Memory> Slaves;

        /// <summary>
        /// Called after a write, with the slave address and the function code.
        /// </summary>
        public event Action<byte, byte> Written;

        public ModbusSlave(string portName, params byte[] addresses) : base(portName)
        {
            Slaves = addresses.ToDictionary(a => a, a => new Memory());
        }

        protected override int Answer(List<byte> received)
        {
            if (received.Count < 8)
                return 0;
            byte function = received[1];
            int length = function == 15 || function == 16 ? 9 + received[6] : 8;
            if (received.Count < length)
                return 0;
            byte[] frame = received.Take(length).ToArray();
            byte[] crc = ModbusRTU.CRC16(frame.Take(length - 2).ToArray());
            if (crc[0] != frame[length - 2] || crc[1] != frame[length - 1])
                return length;
            if (!Slaves.TryGetValue(frame[0], out Memory memory))
                return length;
            int start = frame[2] << 8 | frame[3];
            // Counts are not checked against the Modbus limits of 2000 bits or 125 registers a
            // read, which a real slave refuses.
            int count = frame[4] << 8 | frame[5];
            List<byte> reply = new List<byte> { frame[0], function };
            switch (function)
            {
                case 1:
                case 2:
                    bool[] bits = function == 1 ? memory.Coils : memory.Inputs;
                    byte[] packed = new byte[(count + 7) / 8];
                    for (int i = 0; i < count; i++)
                        if (bits[start + i])
                            packed[i / 8] |= (byte)(1 << (i % 8));
                    reply.Add((byte)packed.Length);
                    reply.AddRange(packed);
                    break;
                case 3:
                case 4:
                    ushort[] registers = function == 3 ? memory.Holding : memory.InputRegisters;
                    reply.Add((byte)(count * 2));
                    for (int i = 0; i < count; i++)
                    {
                        reply.Add((byte)(registers[start + i] >> 8));
                        reply.Add((byte)registers[start + i]);
                    }
                    break;
                case 5:
                    // Only the high byte is read and anything but 0xFF clears the coil, where
                    // Modbus accepts only FF00 or 0000 and refuses other values.
                    memory.Coils[start] = frame[4] == 0xFF;
                    reply.AddRange(frame.Skip(2).Take(4));
                    break;
                case 6:
                    memory.Holding[start] = (ushort)count;
                    reply.AddRange(frame.Skip(2).Take(4));
                    break;
                case 15:
                    for (int i = 0; i < count; i++)
                        memory.Coils[start + i] = (frame[7 + i / 8] >> (i % 8) & 1) == 1;
                    reply.AddRange(frame.Skip(2).Take(4));
                    break;
                case 16:
                    for (int i = 0; i < count; i++)
                        memory.Holding[start + i] = (ushort)(frame[7 + 2 * i] << 8 | frame[8 + 2 * i]);
                    reply.AddRange(frame.Skip(2).Take(4));
                    break;
                default:
                    // An exception reply: illegal function.
                    reply[1] |= 0x80;
                    reply.Add(1);
                    break;
            }
            reply.AddRange(ModbusRTU.CRC16(reply));
            Send(reply.ToArray());
            if (function >= 5)
                Written?.Invoke(frame[0], function);
            return length;
        }
    }
}
