/*
 * Talks to a UV meter over the ModbusRTU serial port using raw frames rather than Modbus function
 * codes. Each method takes Master.Lock, syncs the port settings, clears both buffers and writes a
 * frame. The frame holds 0xA5 0x5A, the device address, a length byte, a command byte, payload and
 * two CRC bytes, and the method then polls for a reply. It returns a status byte from the reply,
 * or −1 when the port is closed, −2 when no reply came and −3 when the reply is too short.
 */
using IxroNix.Communication.Modbus;
using System.IO.Ports;
using System.Threading;

namespace IxroNix.Communication.Meter
{
    public partial class UV_Meter
    {
        /// <summary>
        /// The methods below hold this link's Lock for the whole exchange.
        /// </summary>
        public ModbusRTU Master;
        public int BaudRate = 9600;
        public int DataBits = 8;
        public StopBits StopBits = System.IO.Ports.StopBits.One;
        public Parity Parity = System.IO.Ports.Parity.None;

        /// <summary>
        /// Runs while the caller already holds Master.Lock. A C# lock is reentrant on the same
        /// thread, so the nested lock does not block.
        /// </summary>
        private void SyncPortSettings()
        {
            lock (Master.Lock)
            {
                if (Master.BaudRate != BaudRate)
                {
                    Master.BaudRate = BaudRate;
                }
                if (Master.DataBits != DataBits)
                {
                    Master.DataBits = DataBits;
                }
                if (Master.StopBits != StopBits)
                {
                    Master.StopBits = StopBits;
                }
                if (Master.Parity != Parity)
                {
                    Master.Parity = Parity;
                }
            }
        }

        public UV_Meter(ModbusRTU Master, int BaudRate = 9600, int DataBits = 8, StopBits StopBits = System.IO.Ports.StopBits.One, Parity Parity = Parity.None)
        {
            this.Master = Master;
            this.BaudRate = BaudRate;
            this.DataBits = DataBits;
            this.StopBits = StopBits;
            this.Parity = Parity;
        }

        /// <param name="Addr">仪表地址 1字节</param>
        public short UV_HandConnectedOpen(byte Addr)
        {
            // The settings are synced under the port lock, so no other caller can change them
            // between the sync and the send.
            lock (Master.Lock)
            {
                // The sync runs before the IsOpen check, so settings are applied even when the
                // method goes on to return −1.
                SyncPortSettings();
                if (Master.IsOpen)
                {
                    // Clears leftover bytes so that an earlier reply is not read as this one.
                    Master.DiscardInBuffer();
                    Master.DiscardOutBuffer();
                    byte[] sendData = new byte[10];
                    sendData[0] = 0xA5;
                    sendData[1] = 0x5A;
                    sendData[2] = Addr;
                    // Length byte 0x04 counts the bytes between it and the CRC (indexes 4 to 7);
                    // index 4 holds the command 0x01.
                    sendData[3] = 0x04;
                    sendData[4] = 0x01;
                    sendData[5] = 0;
                    sendData[6] = 0xCC;
                    sendData[7] = 0;
                    // The checksum covers the first eight bytes; the first out value goes to index
                    // 9 and the second to index 8.
                    CRC16(sendData, 8, out sendData[9], out sendData[8]);
                    Master.Write(sendData, 0, sendData.Length);
                    // Waits up to about one second for the first reply byte, then 5 ms more than a
                    // 12-byte frame of 10 bits a byte takes at the baud rate, so the rest of the
                    // frame can arrive.
                    for (int i = 0; i < 1000; i++)
                    {
                        if (Master.BytesToRead > 0)
                        {
                            Thread.Sleep(5 + 12 * 10 * 1000 / BaudRate);
                            break;
                        }
                        else
                        {
                            Thread.Sleep(1);
                        }
                    }
                }
                // Checked again because the port may have closed during the wait; a port closed
                // from the start also ends here with −1.
                if (Master.IsOpen)
                {
                    if (Master.BytesToRead > 0)
                    {
                        // Takes every byte waiting, so a longer reply is accepted; only its length
                        // is checked.
                        byte[] reply = new byte[Master.BytesToRead];
                        Master.Read(reply, 0, reply.Length);
                        if (reply.Length > 9)
                        {
                            // The status byte is 0 to 255, so it never collides with the negative
                            // error codes.
                            return reply[7];
                        }
                        else
                        {
                            return -3;
                        }
                    }
                    else
                    {
                        // No byte arrived within about one second of polling.
                        return -2;
                    }
                }
                else
                {
                    return -1;
                }
            }
        }

        public short UV_SetLevelModeVlave(byte Addr, byte ChNum, byte Valve)
        {
            lock (Master.Lock)
            {
                SyncPortSettings();
                if (Master.IsOpen)
                {
                    Master.DiscardInBuffer();
                    Master.DiscardOutBuffer();
                    byte[] sendData = new byte[10];
                    sendData[0] = 0xA5;
                    sendData[1] = 0x5A;
                    sendData[2] = Addr;
                    sendData[3] = 0x04;
                    // Same frame layout with command 0x82, the channel at index 5 and the valve
                    // value at index 6.
                    sendData[4] = 0x82;
                    sendData[5] = ChNum;
                    sendData[6] = Valve;
                    sendData[7] = 0;
                    CRC16(sendData, 8, out sendData[9], out sendData[8]);
                    Master.Write(sendData, 0, sendData.Length);
                    for (int i = 0; i < 1000; i++)
                    {
                        if (Master.BytesToRead > 0)
                        {
                            // At 9600 baud this is 5 + 120000 / 9600 = 5 + 12 = 17 ms; the integer
                            // division drops the half millisecond.
                            Thread.Sleep(5 + 12 * 10 * 1000 / BaudRate);
                            break;
                        }
                        else
                        {
                            Thread.Sleep(1);
                        }
                    }
                }
                if (Master.IsOpen)
                {
                    if (Master.BytesToRead > 0)
                    {
                        byte[] reply = new byte[Master.BytesToRead];
                        Master.Read(reply, 0, reply.Length);
                        // The reply needs ten bytes or more before byte 7 is returned.
                        if (reply.Length > 9)
                        {
                            return reply[7];
                        }
                        else
                        {
                            return -3;
                        }
                    }
                    else
                    {
                        return -2;
                    }
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <param name="Addr">设备地址 1字节</param>
        public short UVCheck_Start(byte Addr)
        {
            lock (Master.Lock)
            {
                SyncPortSettings();
                if (Master.IsOpen)
                {
                    Master.DiscardInBuffer();
                    Master.DiscardOutBuffer();
                    // Twelve-byte frame: length byte 0x06 covers indexes 4 to 9, the command is
                    // 0xC1 with five zero payload bytes, and the CRC covers the first ten bytes.
                    byte[] sendData = new byte[12];
                    sendData[0] = 0xA5;
                    sendData[1] = 0x5A;
                    sendData[2] = Addr;
                    sendData[3] = 0x06;
                    sendData[4] = 0xC1;
                    sendData[5] = 0;
                    sendData[6] = 0;
                    sendData[7] = 0;
                    sendData[8] = 0;
                    sendData[9] = 0;
                    CRC16(sendData, 10, out sendData[11], out sendData[10]);
                    Master.Write(sendData, 0, sendData.Length);
                    for (int i = 0; i < 1000; i++)
                    {
                        if (Master.BytesToRead > 0)
                        {
                            Thread.Sleep(5 + 12 * 10 * 1000 / BaudRate);
                            break;
                        }
                        else
                        {
                            Thread.Sleep(1);
                        }
                    }
                }
                if (Master.IsOpen)
                {
                    if (Master.BytesToRead > 0)
                    {
                        byte[] reply = new byte[Master.BytesToRead];
                        Master.Read(reply, 0, reply.Length);
                        // Replies to the 12-byte commands need at least 12 bytes; the status is
                        // byte 9.
                        if (reply.Length > 11)
                        {
                            return reply[9];
                        }
                        else
                        {
                            return -3;
                        }
                    }
                    else
                    {
                        return -2;
                    }
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <param name="Addr">设备地址 1字节</param>
        public int UVCheck_Stop(byte Addr, ref int EnergyValue)
        {
            // Sends command 0xC2 and, on a full reply, decodes reply bytes 6 to 8 into
            // EnergyValue. EnergyValue keeps its incoming value on every error return.
            lock (Master.Lock)
            {
                SyncPortSettings();
                if (Master.IsOpen)
                {
                    Master.DiscardInBuffer();
                    Master.DiscardOutBuffer();
                    byte[] sendData = new byte[12];
                    sendData[0] = 0xA5;
                    sendData[1] = 0x5A;
                    sendData[2] = Addr;
                    sendData[3] = 0x06;
                    sendData[4] = 0xC2;
                    sendData[5] = 0;
                    sendData[6] = 0;
                    sendData[7] = 0;
                    sendData[8] = 0;
                    sendData[9] = 0;
                    CRC16(sendData, 10, out sendData[11], out sendData[10]);
                    Master.Write(sendData, 0, sendData.Length);
                    for (int i = 0; i < 1000; i++)
                    {
                        if (Master.BytesToRead > 0)
                        {
                            Thread.Sleep(5 + 12 * 10 * 1000 / BaudRate);
                            break;
                        }
                        else
                        {
                            Thread.Sleep(1);
                        }
                    }
                }
                if (Master.IsOpen)
                {
                    if (Master.BytesToRead > 0)
                    {
                        byte[] reply = new byte[Master.BytesToRead];
                        Master.Read(reply, 0, reply.Length);
                        if (reply.Length > 11)
                        {
                            // Each byte is split into a high nibble (/ 16) and a low nibble (%
                            // 16), weighted 16^5 down to 16^0. This rebuilds reply[6] * 65536 +
                            // reply[7] * 256 + reply[8]; for example, bytes 0x01, 0x23, 0x45 give
                            // 0x012345 = 74565.
                            byte[] digits = new byte[6];
                            digits[5] = (byte)(reply[6] / 16);
                            digits[4] = (byte)(reply[6] % 16);
                            digits[3] = (byte)(reply[7] / 16);
                            digits[2] = (byte)(reply[7] % 16);
                            digits[1] = (byte)(reply[8] / 16);
                            digits[0] = (byte)(reply[8] % 16);
                            EnergyValue = digits[5] * 1048576 + digits[4] * 65536 + digits[3] * 4096 + digits[2] * 256 + digits[1] * 16 + digits[0];
                            // Returned as an int, not a short as the other methods here do.
                            return reply[9];
                        }
                        else
                        {
                            return -3;
                        }
                    }
                    else
                    {
                        return -2;
                    }
                }
                else
                {
                    return -1;
                }
            }
        }
    }
}
