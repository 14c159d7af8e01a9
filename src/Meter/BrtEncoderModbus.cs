/*
 * Tracks the multi-turn position of a set of absolute encoders on one Modbus RTU link, where
 * encoder n answers at slave address n + 1. On each tick of Master.Time, Time_Tick reads each
 * encoder's single-turn count through ReadEncoderValue1. It treats a jump of more than half of PPR
 * as a pass through zero and adjusts that encoder's turn count. Turn counts and last counts are
 * kept in the shared-memory block CircleBase, not in the Encode structs. Before each bus call,
 * SyncPortSettings pushes this object's serial settings into the shared ModbusRTU.
 */
using IxroNix.Communication.Modbus;
using IxroNix.Control;
using IxroNix.Control.Main;
using IxroNix.Data;
using System;
using System.Drawing.Drawing2D;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;

namespace IxroNix.Communication.Meter
{
    public class BrtEncoderModbus
    {
        public readonly int Count;
        public readonly Encode[] EncodeValue;
        public ModbusRTU Master;

        public bool Alm => Master.Alarm;

        public int BaudRate = 9600;
        public int DataBits = 8;
        public StopBits StopBits = StopBits.One;
        public Parity Parity;

        /// <summary>
        /// Holds two ints per encoder: element 2n is encoder n's turn count (Circle) and element 2n
        /// + 1 is its last single-turn count (Value).
        /// </summary>
        public PlcBase<int> CircleBase;

        /// <summary>
        /// Copies this object's four serial settings into Master under Master.Lock and assigns only
        /// those that differ. This switches a link that other objects may also configure to this
        /// device's settings before the request.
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

        public event EncoderUpdateEventHandler EncoderUpdate;

        public delegate void EncoderUpdateEventHandler(int No);

        public BrtEncoderModbus(ModbusRTU Master, ushort Count, string ProcessName, string MemName, IxroNix.Data.PLC.ShareMemoryType ShareType = IxroNix.Data.PLC.ShareMemoryType.UserShareMemory, int BaudRate = 9600, int DataBits = 8, StopBits StopBits = System.IO.Ports.StopBits.One, Parity Parity = Parity.None)
        {
            CircleBase = new PlcBase<int>(ShareType, ProcessName, MemName, (ushort)(Count * 2), useOffset: true, useLock: true);
            this.Count = Count;
            EncodeValue = new Encode[this.Count];
            for (ushort i = 0; i < this.Count; i++)
            {
                // Encode keeps only a reference to this object; Master is read later, when its
                // methods run.
                EncodeValue[i] = new Encode(this, i);
                EncoderUpdate?.Invoke(i);
            }
            this.Master = Master;
            this.BaudRate = BaudRate;
            this.DataBits = DataBits;
            this.StopBits = StopBits;
            this.Parity = Parity;
            this.Master.Time.Tick += Time_Tick;
        }

        /// <summary>
        /// A jump of more than PPR / 2 between two reads is taken as a wrap, not real motion. With
        /// PPR 1024, going from 1010 to 10 gives a difference of 1000, which is more than 512, and
        /// the new count is smaller, so Circle goes up by one. Going from 10 to 1010 takes Circle
        /// down by one. Nothing is polled while the port is closed.
        /// </summary>
        private void Time_Tick(string Key, int Time)
        {
            if (Master.IsOpen)
            {
                for (ushort i = 0; i < Count; i++)
                {
                    int value = EncodeValue[i].GetValue();
                    if (Math.Abs(value - EncodeValue[i].Value) > EncodeValue[i].PPR / 2)
                    {
                        if (value > EncodeValue[i].Value)
                        {
                            EncodeValue[i].Circle--;
                        }
                        else
                        {
                            EncodeValue[i].Circle++;
                        }
                    }
                    // Stored only after the wrap check, because that check compares against the
                    // previous Value.
                    EncodeValue[i].Value = value;
                    EncoderUpdate?.Invoke(i);
                }
            }
        }

        /// <summary>
        /// Reads holding register 0 of slave EncoderNo + 1. The result starts as the stored Value,
        /// so a closed port, an empty reply or an exception returns the last known count. Time_Tick
        /// then sees no change and counts no false wrap.
        /// </summary>
        public int ReadEncoderValue1(ushort EncoderNo)
        {
            int result = EncodeValue[EncoderNo].Value;
            try
            {
                if (Master.IsOpen)
                {
                    SyncPortSettings();
                    ushort[] registers = Master.ReadHoldingRegisters((byte)(EncoderNo + 1), 0, 1);
                    if (registers != null && registers.Length != 0)
                    {
                        result = registers[0];
                    }
                }
                Thread.Sleep(1);
                return result;
            }
            catch
            {
                return result;
            }
        }

        /// <summary>
        /// Reads holding register 25 of slave EncoderNo + 1. A closed port returns 0. Any
        /// exception, including one from indexing an empty or null reply, shows a message box on
        /// the calling thread and returns 0.
        /// </summary>
        public int ReadEncoderValue2(ushort EncoderNo)
        {
            int result = 0;
            try
            {
                if (Master.IsOpen)
                {
                    SyncPortSettings();
                    result = Master.ReadHoldingRegisters((byte)(EncoderNo + 1), 25, 1)[0];
                }
                Thread.Sleep(1);
                return result;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "BrtEncoderModbus");
                return result;
            }
        }

        /// <summary>
        /// Writes 1 to register 8, waits one second, then reads the position back to set Circle. A
        /// reading above PPR / 2 sits just below zero, so Circle becomes −1: with PPR 1024 a
        /// reading of 1020 gives ToPls = −1024 + 1020 = −4. An empty read-back returns false even
        /// though the write succeeded.
        /// </summary>
        public bool WriteEncoderZero(ushort EncoderNo)
        {
            try
            {
                if (Master.IsOpen)
                {
                    SyncPortSettings();
                    bool zeroed = Master.WriteSingleRegister((byte)(EncoderNo + 1), 8, 1);
                    if (zeroed)
                    {
                        Thread.Sleep(1000);
                        ushort[] registers = Master.ReadHoldingRegisters((byte)(EncoderNo + 1), 0, 1);
                        ushort position = 0;
                        if (registers != null && registers.Length != 0)
                        {
                            position = registers[0];
                        }
                        else
                        {
                            return false;
                        }
                        if (position > EncodeValue[EncoderNo].PPR / 2)
                        {
                            EncodeValue[EncoderNo].Circle = -1;
                        }
                        else
                        {
                            EncodeValue[EncoderNo].Circle = 0;
                        }
                    }
                    return zeroed;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the direction code (CW = 0, CCW = 1) to register 9 and waits one second whether
        /// or not the write succeeded.
        /// </summary>
        public bool WriteEncoderDirectiono(ushort EncoderNo, Dir Dir)
        {
            try
            {
                if (Master.IsOpen)
                {
                    SyncPortSettings();
                    bool result = Master.WriteSingleRegister((byte)(EncoderNo + 1), 9, (ushort)Dir);
                    Thread.Sleep(1000);
                    return result;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        public enum Dir
        {
            CW,
            CCW
        }

        /// <summary>
        /// Value and Circle go through CircleBase, so every copy of an Encode sees the same counts.
        /// Diameter and PPR live in the struct, so changing them on a copy leaves the array element
        /// unchanged.
        /// </summary>
        public struct Encode
        {
            public readonly BrtEncoderModbus Master;

            public double Diameter;

            public ushort PPR;

            public readonly ushort Num;

            /// <summary>
            /// The setter skips equal values, so a tick with no movement does not call WriteFile.
            /// </summary>
            public unsafe int Value
            {
                get
                {
                    return Master.CircleBase.Bit_Base[Num * 2 + 1];
                }
                set
                {
                    if (Value != value)
                    {
                        Master.CircleBase.Bit_Base[Num * 2 + 1] = value;
                        Master.CircleBase.WriteFile();
                    }
                }
            }

            public unsafe int Circle
            {
                get
                {
                    return Master.CircleBase.Bit_Base[Num * 2];
                }
                set
                {
                    if (Circle != value)
                    {
                        Master.CircleBase.Bit_Base[Num * 2] = value;
                        Master.CircleBase.WriteFile();
                    }
                }
            }

            public int GetValue()
            {
                return Master.ReadEncoderValue1(Num);
            }

            public void SetZero()
            {
                Master.WriteEncoderZero(Num);
            }

            public void SetDir(Dir Dir)
            {
                Master.WriteEncoderDirectiono(Num, Dir);
            }

            public Encode(BrtEncoderModbus Master, ushort Num)
            {
                this.Num = Num;
                this.Master = Master;
                Diameter = 20.0;
                PPR = 1024;
            }

            /// <summary>
            /// With Circle 2, Value 100, PPR 1024 and Diameter 20, this gives 2148 / 1024 * 20 ≈
            /// 41.95. The cast makes the division floating point.
            /// </summary>
            public double ToUnit()
            {
                return (double)ToPls() / PPR * Diameter;
            }

            /// <summary>
            /// For example, Circle −1, Value 1020 and PPR 1024 give −4.
            /// </summary>
            public int ToPls()
            {
                return Circle * PPR + Value;
            }
        }
    }
}
