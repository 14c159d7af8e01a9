/*
 * Sends framed text commands to a controller over a serial port and waits for its replies; the
 * class itself is the port. Each command method checks its argument ranges, builds a fixed-width
 * ASCII string and passes it to Send. Send holds Lock, opens the exchange with ENQ via EON, writes
 * the command framed by FormatCommand, and retries until AckSum sees the positive answer; the
 * caller then writes EOT. Replies arrive through the DataReceived handler, which replaces the
 * shared Ack_Byte array once at least as many bytes as its current length are buffered. EON, Send
 * and AH size that array to the reply they expect and poll it in 1 ms steps up to ReturnDelay
 * times, and AH also parses a data reply into Press and Time.
 */
using System;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace IxroNix.Communication.DisController
{
    /// <summary>
    /// Inherits SerialPort, so callers open, close and configure the port through this object. Send
    /// returns false while the port is closed, so Open must come before any command.
    /// </summary>
    public class ML808GX : SerialPort
    {
        /// <summary>
        /// Number of 1 ms polls each wait loop makes before giving up. The default 1000 waits at
        /// least about one second, since Thread.Sleep(1) sleeps at least 1 ms.
        /// </summary>
        public int ReturnDelay;
        /// <summary>
        /// Extra tries after the first: Send writes the command at most RepeatCount + 1 times. The
        /// default 1 allows two attempts, and 0 allows one.
        /// </summary>
        public UInt16 RepeatCount;
        /// <summary>
        /// Static, so it applies to every instance at once. While true, Send reports success
        /// without any port I/O.
        /// </summary>
        public static bool Simulation;
        /// <summary>
        /// Set true on a timeout, an exhausted retry or a caught exception, and false after each
        /// successful exchange. A closed-port failure leaves it unchanged.
        /// </summary>
        public bool Alarm;

        /// <summary>
        /// Filled only by AH. AH sets it to 0 when its command fails and leaves it unchanged when
        /// the read-back times out.
        /// </summary>
        public double Press;
        public double Time;

        public enum AutoAccState
        {
            Off,
            On
        }
        public enum AutoAccMode
        {
            Normal,
            Press
        }
        /// <summary>
        /// Starts at 1, so the digit sent by AC, and in the SE field of GH and GD, is 1 to 3.
        /// </summary>
        public enum AutoAccFactor
        {
            Time = 1,
            Count,
            PotLife
        }
        public enum VacType
        {
            vac_on,
            vac_time
        }
        public enum TM_Mode
        {
            Timed,
            Manual
        }
        /// <summary>
        /// Off is 0. AI sends the underlying number as one digit, so Press gives "AI2".
        /// </summary>
        public enum AutoAccType
        {
            Off,
            Normal,
            Press
        }

        /// <summary>
        /// Held by Send and around AH's whole exchange. C# locks are re-entrant on the same thread,
        /// so AH's outer lock does not block Send's inner one.
        /// </summary>
        public object Lock = new object();
        /// <summary>
        /// Shared reply buffer, and its length sets how many bytes the handler waits for before
        /// replacing it. Callers size it to the reply they expect: 1 for ACK, 8 for the A0 frame
        /// and 20 for AH's data.
        /// </summary>
        protected internal byte[] Ack_Byte;

        /// <summary>
        /// Opens nothing. It only sets 9600 baud, no parity, 8 data bits and one stop bit, then
        /// subscribes the reply handler.
        /// </summary>
        public ML808GX(string portName)
        {
            ReturnDelay = 1000;
            RepeatCount = 1;
            this.PortName = portName;
            this.BaudRate = 9600;
            Parity = Parity.None;
            DataBits = 8;
            StopBits = StopBits.One;
            DataReceived += ML808_GX_DataReceived;
        }
        /// <summary>
        /// Same settings as the other constructor except the baud rate.
        /// </summary>
        public ML808GX(string portName, int baudRate)
        {
            ReturnDelay = 1000;
            RepeatCount = 1;
            this.PortName = portName;
            this.BaudRate = baudRate;
            Parity = Parity.None;
            DataBits = 8;
            StopBits = StopBits.One;
            DataReceived += ML808_GX_DataReceived;
        }
        /// <summary>
        /// SerialPort raises this handler on a secondary thread. It reads all buffered bytes into a
        /// fresh array at once, and the polling loops see the new array because they re-read the
        /// field each iteration. Exceptions set Alarm and go to the console rather than being
        /// thrown.
        /// </summary>
        private void ML808_GX_DataReceived(object d, SerialDataReceivedEventArgs e)
        {
            try {
                if (IsOpen == true && BytesToRead >= Ack_Byte.Length) {
                    Ack_Byte = new byte[BytesToRead];
                    Read(Ack_Byte, 0, Ack_Byte.Length);
                }
            } catch (Exception ex) {
                Alarm = true;
                Console.WriteLine(ex.ToString());
            }
        }
        /// <summary>
        /// Builds STX, two hex digits of the command length, the command, a checksum byte and ETX.
        /// The checksum is 0 minus the sum of the ASCII bytes of length and command, wrapping in a
        /// byte. For "DI", "02DI" sums to 0x30+0x32+0x44+0x49 = 0xEF, and 0 - 0xEF wraps to 0x11,
        /// giving STX "02DI11" ETX.
        /// </summary>
        public static string FormatCommand(string Command)
        {
            byte Checksum = 0;
            string StrLength = Command.Length.ToString("X2").PadLeft(2, '0');
            byte[] bytesDataContent = Encoding.ASCII.GetBytes(StrLength + Command);
            string result;
            for (int i = 0; i < bytesDataContent.Length; i++) {
                Checksum -= bytesDataContent[i];
            }
            result = StrLength + Command + Checksum.ToString("X2").PadLeft(2, '0');
            return "\x02" + result + "\x03";
        }
        /// <summary>
        /// Compares the whole buffer against the framed A0 string, so a partial or longer reply
        /// fails. Send calls it repeatedly while the handler may be replacing the array.
        /// </summary>
        private bool AckSum()
        {
            if (Ack_Byte.Length == 0)
                return false;
            // The STX and ETX checks reject unframed data before the string is built.
            if (Ack_Byte[0] != 2)
                return false;
            if (Ack_Byte[Ack_Byte.Length - 1] != 3)
                return false;
            string strByte = Encoding.ASCII.GetString(Ack_Byte);

            // Only the controller's framed A0 answer, STX "02A02D" ETX, counts as a positive
            // reply. Any other content, including A2 for a bad checksum, fails the check and leads
            // to a retry or timeout.
            return strByte == FormatCommand("A0");
        }
        /// <summary>
        /// Starts each exchange by sending ENQ (0x05) and waiting for ACK (0x06) as the first
        /// received byte.
        /// </summary>
        private bool EON()
        {
            // With a one-byte buffer, the handler replaces it as soon as any byte arrives. The
            // fresh zero-filled array also clears any ACK left from an earlier exchange.
            Ack_Byte = new byte[1];
            // Stale bytes are dropped so an old reply is not taken as this exchange's answer.
            DiscardInBuffer();
            DiscardOutBuffer();
            Write(new byte[] { 0x05 }, 0, 1);
            Thread.Sleep(2);

            for (int i = 0; i < ReturnDelay; i++) {
                if (Ack_Byte[0] == 0x06) {
                    Alarm = false;
                    return true;
                }

                Thread.Sleep(1);
            }
            // On timeout Alarm is set, and Send then writes no command.
            Alarm = true;
            return false;
        }
        private bool Send(string Command)
        {
            // Returns before taking the lock, so simulated calls never touch the port.
            if (Simulation == true) return true;

            lock (Lock) {
                try {
                    if (IsOpen == true && EON() == true) {
                        // Eight bytes is the length of the framed A0 answer, so the handler waits
                        // for a whole reply before replacing the buffer.
                        Ack_Byte = new byte[8];
                        // The bound is inclusive, so attempts run from i = 0 to RepeatCount. Each
                        // resend discards the port buffers and writes the framed command again.
                        for (int i = 0; i <= RepeatCount; i++) {
                            DiscardInBuffer();
                            DiscardOutBuffer();
                            string cmd = FormatCommand(Command);
                            Write(cmd);
                            Thread.Sleep(2);

                            for (int j = 0; j < ReturnDelay; j++) {
                                if (AckSum() == true) {
                                    Alarm = false;
                                    return true;
                                }

                                Thread.Sleep(1);
                            }

                            // After the last attempt times out, the method fails with Alarm set;
                            // earlier attempts fall through to a resend.
                            if (i == RepeatCount) {
                                Alarm = true;
                                return false;
                            }
                        }
                        Alarm = false;
                        return true;
                    }
                    // A closed port or a failed ENQ/ACK handshake returns false with no command
                    // written.
                    return false;
                } catch (Exception ex) {
                    Alarm = true;
                    Console.WriteLine(ex.ToString());
                    return false;
                }
            }
        }
        /// <summary>
        /// Each command method follows this pattern: send, and on a positive answer write EOT
        /// (0x04) to end the exchange. The EOT write happens after Send has released Lock.
        /// </summary>
        public bool DI()
        {
            if (Send("DI") == true) {
                Write(new byte[] { 0x04 }, 0, 1);
                return true;
            }

            return false;
        }
        public bool SE()
        {
            if (Send("SE") == true) {
                Write(new byte[] { 0x04 }, 0, 1);
                return true;
            }

            return false;
        }
        /// <summary>
        /// Both channels must lie in 0 to 399 and are sent as three digits, so SS(5, 120) sends
        /// "SS005GB120".
        /// </summary>
        public bool SS(int start, int end)
        {
            if (start < 0 || start > 399) return false;
            if (end < 0 || end > 399) return false;

            if (Send("SS" + start.ToString().PadLeft(3, '0') + "GB" + end.ToString().PadLeft(3, '0')) == true) {
                Write(new byte[] { 0x04 }, 0, 1);
                return true;
            }

            return false;
        }
        /// <summary>
        /// CH(7) sends "CH007".
        /// </summary>
        public bool CH(int ch)
        {
            if (ch < 0 || ch > 399) return false;

            if (Send("CH" + ch.ToString().PadLeft(3, '0')) == true) {
                Write(new byte[] { 0x04 }, 0, 1);
                return true;
            }

            return false;
        }
        public bool TT()
        {
            if (Send("TT") == true) {
                Write(new byte[] { 0x04 }, 0, 1);
                return true;
            }

            return false;
        }
        public bool MT()
        {
            if (Send("MT") == true) {
                Write(new byte[] { 0x04 }, 0, 1);
                return true;
            }

            return false;
        }
        /// <summary>
        /// The enum value is sent as one digit: vac_on gives "VO0" and vac_time gives "VO1".
        /// </summary>
        public bool VO(VacType Type)
        {
            if (Send(string.Format("VO{0:D1}", (int)Type)) == true) {
                Write(new byte[] { 0x04 }, 0, 1);
                return true;
            }

            return false;
        }
        /// <summary>
        /// Both values must be 1 to 4000 and are zero-padded to four digits, so VI(25, 300) sends
        /// "VI0025/0300".
        /// </summary>
        public bool VI(int VacTime, int Interval)
        {
            if (VacTime < 1 || VacTime > 4000) return false;
            if (Interval < 1 || Interval > 4000) return false;

            if (Send("VI" + VacTime.ToString().PadLeft(4, '0') + "/" + Interval.ToString().PadLeft(4, '0')) == true) {
                Write(new byte[] { 0x04 }, 0, 1);
                return true;
            }

            return false;
        }
        /// <summary>
        /// For Normal or Press, a recursive call first sends Off and does not recurse further. If
        /// that Off fails, the new type is never sent.
        /// </summary>
        public bool AI(AutoAccType Type)
        {
            if (Type == AutoAccType.Normal || Type == AutoAccType.Press) {
                if (AI(AutoAccType.Off) == false) return false;
            }

            if (Send(string.Format("AI{0:D1}", (int)Type)) == true) {
                Write(new byte[] { 0x04 }, 0, 1);
                return true;
            }

            return false;
        }
        /// <summary>
        /// AC(AutoAccFactor.Count, 50) sends "AC20050": factor digit 2, then Data in four digits.
        /// </summary>
        public bool AC(AutoAccFactor Factor, int Data)
        {
            if (Data < 1 || Data > 9999) return false;

            if (Send(string.Format("AC{0:D1}{1:S}", (int)Factor, Data.ToString().PadLeft(4, '0'))) == true) {
                Write(new byte[] { 0x04 }, 0, 1);
                return true;
            }

            return false;
        }
        /// <summary>
        /// Delays are scaled by 10000, rounded and sent in five digits, so DD(3, 0.25, 1.5) sends
        /// "DD003ON02500OF15000". 9.9999 gives 99999, the largest value that fits.
        /// </summary>
        public bool DD(int ch, double OnDelay, double OffDelay) // OnDelay, OffDelay = 0.0000 ~ 9.9999
        {
            if (ch < 0 || ch > 399) return false;
            if (OnDelay < 0.0 || OnDelay > 9.9999) return false;
            if (OffDelay < 0.0 || OffDelay > 9.9999) return false;

            if (Send(string.Format("DD{0:D3}ON{1:S}OF{2:S}"
                , ch, ((int)Math.Round(OnDelay * 10000.0)).ToString().PadLeft(5, '0')
                , ((int)Math.Round(OffDelay * 10000.0)).ToString().PadLeft(5, '0'))) == true) {
                Write(new byte[] { 0x04 }, 0, 1);
                return true;
            }

            return false;
        }
        public bool PH(int ch, double Press) // Press = 20.0 ~ 800.0
        {
            if (ch < 0 || ch > 399) return false;
            if (Press < 20.0 || Press > 800.0) return false;

            // Pressure is sent in tenths, rounded, in four digits. Example: 250.5 becomes
            // "2505", and 800.0 becomes "8000".
            if (Send("PH" + ch.ToString().PadLeft(3, '0') + "PR" + ((int)Math.Round(Press * 10.0)).ToString().PadLeft(4, '0')) == true) {
                Write(new byte[] { 0x04 }, 0, 1);
                return true;
            }

            return false;
        }
        public bool DH(int ch, double Time) // Time = 0.01 ~ 9.999
        {
            if (ch < 0 || ch > 399) return false;
            if (Time < 0.01 || Time > 9.999) return false;

            // Time is sent in milliseconds, rounded, in four digits. Example: 0.5 s becomes
            // "0500", and 0.01 s becomes "0010".
            if (Send(string.Format("DH{0:D3}TI{1:S}"
                , ch, ((int)Math.Round(Time * 1000.0)).ToString().PadLeft(4, '0'))) == true) {
                Write(new byte[] { 0x04 }, 0, 1);
                return true;
            }

            return false;
        }
        /// <summary>
        /// Combines PH, DH and DD fields with the same ranges and scaling. SC(1, 250.5, 0.5, 0, 0)
        /// sends "SC001PR2505TI0500ON00000OF00000".
        /// </summary>
        public bool SC(int ch, double Press, double Time, double OnDelay, double OffDelay)
        {
            if (ch < 0 || ch > 399) return false;
            if (Press < 20.0 || Press > 800.0) return false;
            if (Time < 0.01 || Time > 9.999) return false;
            if (OnDelay < 0.0 || OnDelay > 9.9999) return false;
            if (OffDelay < 0.0 || OffDelay > 9.9999) return false;

            if (Send(string.Format("SC{0:D3}PR{1:S}TI{2:S}ON{3:S}OF{4:S}",
                ch, ((int)Math.Round(Press * 10.0)).ToString().PadLeft(4, '0'),
                ((int)Math.Round(Time * 1000.0)).ToString().PadLeft(4, '0')
                , ((int)Math.Round(OnDelay * 10000.0)).ToString().PadLeft(5, '0')
                , ((int)Math.Round(OffDelay * 10000.0)).ToString().PadLeft(5, '0'))) == true) {
                Write(new byte[] { 0x04 }, 0, 1);
                return true;
            }

            return false;
        }
        /// <summary>
        /// Only numeric ranges are checked, and enums are sent as single-digit numbers. GH(0, 9,
        /// On, Normal, Time, 0.5, 100, 60, Timed) sends "GH000TO009OP1ME0SE1TI0500CT0100PL0060TM0".
        /// </summary>
        public bool GH(int start, int end, AutoAccState State, AutoAccMode Mode, AutoAccFactor AccFactorMode
            , double Time, int Count, int PotLife, TM_Mode TM_Mode)
        {
            if (start < 0 || start > 399) return false;
            if (end < 0 || end > 399) return false;
            if (Time < 0.01 || Time > 9.999) return false;
            if (Count < 1 || Count > 9999) return false;
            if (PotLife < 1 || PotLife > 9999) return false;

            if (Send(string.Format("GH{0:D3}TO{1:D3}OP{2:D1}ME{3:D1}SE{4:D1}TI{5:S}CT{6:S}PL{7:S}TM{8:D1}"
                , start, end, (int)State, (int)Mode, (int)AccFactorMode
                , ((int)Math.Round(Time * 1000.0)).ToString().PadLeft(4, '0'), (Count).ToString().PadLeft(4, '0'), (PotLife).ToString().PadLeft(4, '0'), (int)TM_Mode)) == true)
            {
                Write(new byte[] { 0x04 }, 0, 1);
                return true;
            }

            return false;
        }
        /// <summary>
        /// RecipeNum must be 1 to 400, unlike channels, which are 0 to 399.
        /// </summary>
        public bool GD(int RecipeNum, int start, int end, AutoAccState State, AutoAccMode Mode, AutoAccFactor AccFactorMode
            , double Time, int Count, int PotLife, TM_Mode TM_Mode)
        {
            if (RecipeNum < 1 || RecipeNum > 400) return false;
            if (start < 0 || start > 399) return false;
            if (end < 0 || end > 399) return false;
            if (Time < 0.01 || Time > 9.999) return false;
            if (Count < 1 || Count > 9999) return false;
            if (PotLife < 1 || PotLife > 9999) return false;

            // The recipe number has a field of its own ahead of GH's fields.
            if (Send(string.Format("GD{0:D3}{1:D3}TO{2:D3}OP{3:D1}ME{4:D1}SE{5:D1}TI{6:S}CT{7:S}PL{8:S}TM{9:D1}"
                , RecipeNum, start, end, (int)State, (int)Mode, (int)AccFactorMode
                , ((int)Math.Round(Time * 1000.0)).ToString().PadLeft(4, '0'), (Count).ToString().PadLeft(4, '0'), (PotLife).ToString().PadLeft(4, '0'), (int)TM_Mode)) == true)
            {
                Write(new byte[] { 0x04 }, 0, 1);
                return true;
            }

            return false;
        }
        /// <summary>
        /// GE(12) sends "GE012".
        /// </summary>
        public bool GE(int RecipeNum)
        {
            if (RecipeNum < 1 || RecipeNum > 400) return false;

            if (Send(string.Format("GE{0:D3}", RecipeNum)) == true) {
                Write(new byte[] { 0x04 }, 0, 1);
                return true;
            }

            return false;
        }
        /// <summary>
        /// GR, like CD below, sends only its two letters, with no range checks.
        /// </summary>
        public bool GR()
        {
            if (Send("GR") == true) {
                Write(new byte[] { 0x04 }, 0, 1);
                return true;
            }

            return false;
        }
        public bool CD()
        {
            if (Send("CD") == true) {
                Write(new byte[] { 0x04 }, 0, 1);
                return true;
            }

            return false;
        }
        /// <summary>
        /// Sends AH, requests the data reply with ACK (0x06), and parses two four-digit fields from
        /// it into Press and Time.
        /// </summary>
        public bool AH()
        {
            // The read-back after AH holds the same lock as Send, so no other command's exchange
            // comes between them.
            lock (Lock)
            if (Send("AH") == true) {
                // The handler replaces this array only once at least twenty bytes are buffered.
                Ack_Byte = new byte[20];
                DiscardInBuffer();
                DiscardOutBuffer();
                // Sent only after Send has seen the A0 answer to AH; it asks the controller for
                // the data reply.
                Write(new byte[] { 0x06 }, 0, 1);
                Thread.Sleep(2);

                for (int i = 0; i < ReturnDelay; i++) {
                    // Only the leading STX is checked before parsing, and the fields are read at
                    // fixed offsets.
                    if (Ack_Byte[0] == 0x02) {
                        string str = Encoding.ASCII.GetString(Ack_Byte);
                        // Characters 7 to 10 hold pressure in tenths and characters 13 to 16 hold
                        // time in thousandths, so "2505" and "0500" give Press 250.5 and Time 0.5.
                        Press = int.Parse(str.Substring(7, 4)) / 10.0;
                        Time = int.Parse(str.Substring(13, 4)) / 1000.0;
                        Alarm = false;
                        Write(new byte[] { 0x04 }, 0, 1);
                        return true;
                    }

                    Thread.Sleep(1);
                }
                // On timeout, Press and Time keep their earlier values.
                Alarm = true;
                return false;
            }
            // The lock covers only the if statement, so this zeroing runs after the lock is
            // released. It is reached only when Send fails.
            Press = 0;
            Time = 0;

            return false;
        }
    }
}
