/*
 * Drives a pulse valve controller over a serial port using a text command protocol, and mirrors
 * its settings and readings into PLC data registers. Each device exchange writes a PUR1 command
 * ending in a carriage return, sleeps briefly, then reads up to the OK marker while holding a lock
 * on the instance, and sets or clears the alarm flag from the outcome. Start opens the port, reads
 * and checks the parameters, then starts the timer. On each tick, parameters changed on the PLC
 * side are pushed to the device, and the setpoint temperature, actual temperature and cycle count
 * are copied back into PLC registers. JudgeParameter ties the allowed rise, fall and open-time
 * limits to the needle lift and clamps the PLC-side values into them.
 */
using System;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;
using IxroNix.Data;
using IxroNix.Control;
using IxroNix.Data.Main.BaseStructure;
using IxroNix.Control.Main;

#pragma warning disable //关闭编译器警告
namespace IxroNix.Communication.PulseValve
{
    /// <summary>
    /// Inherits SerialPort, so Open, Close, Write, ReadTo and the port settings are used directly
    /// on the instance.
    /// </summary>
    public class Vermes : SerialPort
    {
        /// <summary>
        /// Values are in scaled units. The device exchanges Rising and Falling as hundredths and
        /// OpenTime and Delay as tenths, and GetParameter and SetParameter convert between the two.
        /// </summary>
        public struct ParameterStruct
        {
            public double Rising;
            public double OpenTime;
            public double Falling;
            public int NeedleLift;
            public int NumberofPulses;
            public double Delay;
        }
        /// <summary>
        /// Raised only after a successful parameter write in Tick, or in Start when the parameters
        /// read back pass JudgeParameter.
        /// </summary>
        public delegate void ParameterChangeEventHandler(Vermes Valve);
        public event ParameterChangeEventHandler ParameterChange;
        //参数
        public DoubleClass U_Rising;
        /// <summary>
        /// The U_ registers are the PLC-side parameter inputs. Tick compares them with the device's
        /// values, and JudgeParameter may overwrite them when clamping.
        /// </summary>
        public DoubleClass U_OpenTime;
        public DoubleClass U_Falling;
        public DoubleClass U_NeedleLift;
        public DoubleClass U_NumberofPulses;
        public DoubleClass U_Delay;
        //反馈值
        public DoubleClass S_HotTemperature;
        /// <summary>
        /// The S_ registers and D_Cycles are written only by Tick, from the cached device readings.
        /// </summary>
        public DoubleClass S_ActTemperature;
        public DoubleClass D_Cycles;
        //定时器
        public readonly PLC_Timer Time;
        /// <summary>
        /// These limits are only defaults until JudgeParameter replaces them based on the needle
        /// lift.
        /// </summary>
        public double RisingMin = 0.1;
        public double FallingMin = 0.1;
        public double RisingMax = 300;
        public double FallingMax = 300;
        public double OpenTimeMax = 3000;
        /// <summary>
        /// While true, Tick sends no queries at all, leaving the port free for the caller.
        /// </summary>
        public bool IsValveBusy = false;

        //报警
        private bool _alm = false;
        /// <summary>
        /// Holds the last values parsed from the device or copied from the PLC before a write.
        /// </summary>
        private ParameterStruct _parameter;
        private int _hotTemperature;
        private int _actTemperature;
        private uint _cycles;
        //属性
        public bool Alm => _alm;
        public ParameterStruct Parameter => _parameter;
        public int HotTemperature
        {
            get { return _hotTemperature; }
            set
            {
                // The cache changes only if the value differs and the device accepts it, so a
                // failed write leaves the getter returning the old setpoint.
                if (_hotTemperature != value && SetHotTemperature(value))
                    _hotTemperature = value;
            }
        }
        public int ActTemperature => _actTemperature;
        public uint Cycles => _cycles;
        //构造
        public Vermes(int Num, int DT_Addr)
        {
            // For example, Num 3 gives "COM3". The timer name is built from PortName, so PortName
            // must be set first.
            PortName = "COM" + Num; //参数配置
            BaudRate = 9600;//传输速率
            DataBits = 8;//数据位
            Parity = Parity.None;//校验位
            StopBits = StopBits.One;//停止位
            ErrorReceived += serialPort_ErrorReceived;//异常检测
            ReadTimeout = 1000;//等待未接收数据时间
            WriteTimeout = 1000;//等待未发送数据时间
            Init(DT_Addr);
            Time = new PLC_Timer("PulseValve-" + PortName, 10);
            Time.Tick += Tick;
        }
        /// <summary>
        /// This overload takes the baud rate and uses a different timer period than the other
        /// constructor.
        /// </summary>
        public Vermes(int Num, int DT_Addr, int BaudRate)
        {
            PortName = "COM" + Num; //参数配置
            this.BaudRate = BaudRate;//传输速率
            DataBits = 8;//数据位
            Parity = Parity.None;//校验位
            StopBits = StopBits.One;//停止位
            ErrorReceived += serialPort_ErrorReceived;//异常检测
            ReadTimeout = 1000;//等待未接收数据时间
            WriteTimeout = 1000;//等待未发送数据时间
            Init(DT_Addr);
            Time = new PLC_Timer("PulseValve-" + PortName, 1);
            Time.Tick += Tick;
        }
        public void Init(int DT_Addr)
        {
            // The registers sit at consecutive offsets from DT_Addr. For example, DT_Addr 100
            // places Rising at 100 and Cycles at 108.
            U_Rising = new DoubleClass(PLC.DTBase, PLC.DT_Type.UNSIGNED, (ushort)DT_Addr, 2);
            U_OpenTime = new DoubleClass(PLC.DTBase, PLC.DT_Type.UNSIGNED, (ushort)(DT_Addr + 1), 2);
            U_Falling = new DoubleClass(PLC.DTBase, PLC.DT_Type.UNSIGNED, (ushort)(DT_Addr + 2), 2);
            U_NeedleLift = new DoubleClass(PLC.DTBase, PLC.DT_Type.UNSIGNED, (ushort)(DT_Addr + 3), 0);
            U_NumberofPulses = new DoubleClass(PLC.DTBase, PLC.DT_Type.UNSIGNED, (ushort)(DT_Addr + 4), 0);
            U_Delay = new DoubleClass(PLC.DTBase, PLC.DT_Type.UNSIGNED, (ushort)(DT_Addr + 5), 1);

            // The temperatures are registered as signed, unlike the unsigned parameter registers.
            S_HotTemperature = new DoubleClass(PLC.DTBase, PLC.DT_Type.SIGNED, (ushort)(DT_Addr + 6), 0);
            S_ActTemperature = new DoubleClass(PLC.DTBase, PLC.DT_Type.SIGNED, (ushort)(DT_Addr + 7), 0);

            D_Cycles = new DoubleClass(PLC.DTBase, PLC.DT_Type.DOUBLE, (ushort)(DT_Addr + 8), 0);
        }
        /// <summary>
        /// Each tick performs up to four request/reply exchanges. Each one is skipped once
        /// IsValveBusy becomes true, so a caller can claim the port partway through a tick.
        /// </summary>
        private void Tick(string Name, int Time)
        {
            if (IsOpen)
            {
                // The device is read first, so the comparison below is against its current values
                // rather than a stale cache.
                if (!IsValveBusy && GetParameter())
                {
                    // Any single difference causes all six values to be copied and sent together.
                    if (U_Rising.Value != Parameter.Rising || U_OpenTime.Value != Parameter.OpenTime || U_Falling.Value != Parameter.Falling ||
                    U_NeedleLift.Value != Parameter.NeedleLift || U_NumberofPulses.Value != Parameter.NumberofPulses || U_Delay.Value != Parameter.Delay)
                    {
                        _parameter.Rising = U_Rising.Value;
                        _parameter.OpenTime = U_OpenTime.Value;
                        _parameter.Falling = U_Falling.Value;
                        // The cast truncates, so a PLC value of 12.7 is sent as needle lift 12.
                        _parameter.NeedleLift = (int)U_NeedleLift.Value;
                        _parameter.NumberofPulses = (int)U_NumberofPulses.Value;
                        _parameter.Delay = U_Delay.Value;
                        // If JudgeParameter rejects the values, nothing is sent. Its clamping of
                        // the U_ registers means a later tick compares and sends the clamped
                        // values.
                        if (SetParameter(_parameter))
                            ParameterChange?.Invoke(this);
                    }
                }
                // The device's setpoint overwrites the PLC register, so changing the temperature
                // goes through the HotTemperature setter, not the register.
                if (!IsValveBusy && GetHotTemperature())//获取-设置热温度
                    S_HotTemperature.Value = _hotTemperature;
                // The short sleeps between queries give other threads waiting on the lock a chance
                // to run.
                Thread.Sleep(1);
                if (!IsValveBusy && GetActTemperature())//获取-实时温度
                    S_ActTemperature.Value = _actTemperature;
                Thread.Sleep(1);
                if (!IsValveBusy && GetCycles())//获取-实时循环
                    D_Cycles.Value = _cycles;
                Thread.Sleep(1);
            }
        }
        //方法
        private void serialPort_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            // The alarm stays set until a later exchange completes and clears it.
            _alm = true;
        }
        public bool Start()
        {
            try
            {
                // In simulation, the port is never opened and the timer never runs, yet success is
                // reported.
                if (PLC.Sys.Simulation)
                    return true;
                // Closing first lets Start be called again to reopen a port that is already open.
                if (IsOpen)
                    Close();
                lock (this)
                {
                    Open();
                    // Besides validating, JudgeParameter clamps the U_ registers to the limits for
                    // the needle lift just read.
                    if (GetParameter() && JudgeParameter(Parameter))
                        ParameterChange?.Invoke(this);
                    // The timer starts only after the first read, so ticks cannot overlap this
                    // exchange's lock.
                    Time.Start();
                }
                // This clears any alarm that GetParameter set, because reaching here means the
                // port opened.
                _alm = false;
                return true;
            }
            catch
            {
                // Any failure in opening, reading or starting the timer ends here, after showing a
                // message naming the port.
                MessageBox.Show(PortName + "初始化失败!!!");
                _alm = true;
                return false;
            }
        }
        public void Stop()
        {
            try
            {
                // In simulation, Start never opened anything, so there is nothing to stop.
                if (PLC.Sys.Simulation)
                    return;
                lock (this)
                {
                    if (IsOpen)
                        Close();
                    // Exceptions from Close or Stop are swallowed, so Stop never throws.
                    Time.Stop();
                }
            }
            catch
            {
            }
        }
        public bool GetHotTemperature()
        {
            try
            {
                lock (this)
                {
                    // The lock keeps this write/read pair from interleaving with another caller's
                    // exchange on the same port.
                    Write("PUR1H?\r");
                    Thread.Sleep(10);
                    // ReadTo blocks until OK arrives and returns the text before it. If OK is
                    // missing after ReadTimeout (1000 ms), the exception sets the alarm.
                    string str = ReadTo("OK");
                    // The reply's trailing line break is allowed as whitespace by int.TryParse, so
                    // "25\r\n" parses as 25.
                    _alm = false;
                    // A reply that is not a number leaves the cached setpoint as it was.
                    if (!int.TryParse(str, out int hot))
                        return false;
                    _hotTemperature = hot;
                    return true;
                }
            }
            catch (Exception)
            {
                _alm = true;
                return false;
            }
        }
        public bool SetHotTemperature(int Hot)
        {
            try
            {
                lock (this)
                {
                    Write(string.Format("PUR1H {0}\r", Hot));
                    Thread.Sleep(10);
                    string str = ReadTo("OK");
                    _alm = false;
                    // The write counts as accepted only if the text before OK contains a line
                    // feed. An empty acknowledgement returns false without raising the alarm.
                    return str.Contains("\n");
                }
            }
            catch (Exception)
            {
                _alm = true;
                return false;
            }
        }
        public bool GetActTemperature()
        {
            try
            {
                lock (this)
                {
                    Write("PUR1T?\r");
                    Thread.Sleep(10);
                    string str = ReadTo("OK");
                    _alm = false;
                    // As with the setpoint, an unparsable reply leaves the cached actual
                    // temperature unchanged.
                    if (!int.TryParse(str, out int act))
                        return false;
                    _actTemperature = act;
                    return true;
                }
            }
            catch (Exception)
            {
                _alm = true;
                return false;
            }
        }
        public bool GetCycles()
        {
            try
            {
                lock (this)
                {
                    Write("PUR1YP?\r");
                    Thread.Sleep(10);
                    string str = ReadTo("OK");
                    _alm = false;
                    // The cycle count is parsed as unsigned, so a negative reply fails the parse
                    // and returns false, leaving the count as it was.
                    if (!uint.TryParse(str, out uint cycles))
                        return false;
                    _cycles = cycles;
                    return true;
                }
            }
            catch (Exception)
            {
                _alm = true;
                return false;
            }
        }
        public bool GetParameter()
        {
            try
            {
                lock (this)
                {
                    Write("PUR1PARA?\r");
                    Thread.Sleep(10);
                    // Fields are separated by the full "+\r\n" sequence. Six fields are expected,
                    // in the order Rising, OpenTime, Falling, NeedleLift, NumberofPulses, Delay.
                    string[] str = ReadTo("OK").Split("+\r\n");
                    // A short reply returns false but leaves the alarm flag as it was.
                    if (str.Length < 6)
                    {
                        return false;
                    }
                    for (int i = 0; i < str.Length; i++)
                    {
                        int temp;
                        // A field that does not parse keeps its previous cached value, while the
                        // others are still updated.
                        if (int.TryParse(str[i], out temp))
                        {
                            switch (i)
                            {
                                // Example: a reply of 150 gives Rising 1.5, and 25 in the OpenTime
                                // field gives 2.5. Fields after the sixth are ignored.
                                case 0: _parameter.Rising = Math.Round(temp * 0.01, 2); break;
                                case 1: _parameter.OpenTime = Math.Round(temp * 0.1, 1); break;
                                case 2: _parameter.Falling = Math.Round(temp * 0.01, 2); break;
                                case 3: _parameter.NeedleLift = temp; break;
                                case 4: _parameter.NumberofPulses = temp; break;
                                case 5: _parameter.Delay = Math.Round(temp * 0.1, 1); break;
                                default: break;
                            }
                        }
                    }
                    _alm = false;
                    return true;
                }
            }
            catch (Exception)
            {
                _alm = true;
                return false;
            }
        }
        public bool SetParameter(ParameterStruct p)
        {
            try
            {
                // Validation runs before the lock, and a rejected set of values never reaches the
                // port.
                if (!JudgeParameter(p))
                {
                    return false;
                }
                lock (this)
                {
                    // This is the inverse of the scaling in GetParameter, e.g. Rising 1.5 is sent
                    // as 150, rounded to the nearest unit.
                    Write(string.Format("PUR1PARASET {0} {1} {2} {3} {4} {5}\r", (int)Math.Round(p.Rising * 100), (int)Math.Round(p.OpenTime * 10), (int)Math.Round(p.Falling * 100), p.NeedleLift, p.NumberofPulses, (int)Math.Round(p.Delay * 10)));
                    Thread.Sleep(10);
                    string str = ReadTo("OK");
                    // Unlike the other exchanges, a reply without a line feed also raises the
                    // alarm here.
                    _alm = !str.Contains("\n");
                    return !Alm;
                }
            }
            catch (Exception)
            {
                _alm = true;
                return false;
            }
        }
        private bool JudgeParameter(ParameterStruct p)
        {
            // Needle lift must be between 1 and 100. Values outside that range are rejected before
            // any limit or register changes.
            if (p.NeedleLift < 1) return false;
            if (p.NeedleLift > 100) return false;
            // The minimums rise in steps of ten lift units. For example, lift 45 gives RisingMin
            // 0.12 and FallingMin 0.04, and lift 100 falls to the last branch with 0.30 and 0.10.
            if (p.NeedleLift >= 1 && p.NeedleLift < 10)
            {
                RisingMin = 0.01;
                FallingMin = 0.01;
            }
            else if (p.NeedleLift >= 10 && p.NeedleLift < 20)
            {
                RisingMin = 0.03;
                FallingMin = 0.01;
            }
            else if (p.NeedleLift >= 20 && p.NeedleLift < 30)
            {
                RisingMin = 0.06;
                FallingMin = 0.02;
            }
            else if (p.NeedleLift >= 30 && p.NeedleLift < 40)
            {
                RisingMin = 0.09;
                FallingMin = 0.03;
                OpenTimeMax = 3000;
            }
            else if (p.NeedleLift >= 40 && p.NeedleLift < 50)
            {
                RisingMin = 0.12;
                FallingMin = 0.04;
            }
            else if (p.NeedleLift >= 50 && p.NeedleLift < 60)
            {
                RisingMin = 0.15;
                FallingMin = 0.05;
            }
            else if (p.NeedleLift >= 60 && p.NeedleLift < 70)
            {
                RisingMin = 0.18;
                FallingMin = 0.06;
            }
            else if (p.NeedleLift >= 70 && p.NeedleLift < 80)
            {
                RisingMin = 0.21;
                FallingMin = 0.07;
            }
            else if (p.NeedleLift >= 80 && p.NeedleLift < 90)
            {
                RisingMin = 0.24;
                FallingMin = 0.08;
            }
            else if (p.NeedleLift >= 90 && p.NeedleLift < 100)
            {
                RisingMin = 0.27;
                FallingMin = 0.09;
            }
            else
            {
                RisingMin = 0.30;
                FallingMin = 0.10;
            }
            // This overrides the OpenTimeMax set above. Lift 81 and above allows at most 15, and
            // anything lower allows 3000.
            if (p.NeedleLift > 80)
                OpenTimeMax = 15;
            else
                OpenTimeMax = 3000;
            // The clamping changes the PLC registers, not p. So with lift 85 and OpenTime 20,
            // U_OpenTime becomes 15 but p still fails the check below.
            if (U_Rising.Value < RisingMin)
                U_Rising.Value = RisingMin;
            else if (U_Rising.Value > RisingMax)
                U_Rising.Value = RisingMax;
            if (U_Falling.Value < FallingMin)
                U_Falling.Value = FallingMin;
            else if (U_Falling.Value > FallingMax)
                U_Falling.Value = FallingMax;
            if (U_OpenTime.Value > OpenTimeMax)
                U_OpenTime.Value = OpenTimeMax;
            // Only the rise, fall and open time have upper bounds. Pulse count and delay just need
            // to be non-negative.
            if (p.Rising < RisingMin) return false;
            if (p.Rising > RisingMax) return false;
            if (p.OpenTime < 0) return false;
            if (p.OpenTime > OpenTimeMax) return false;
            if (p.Falling < FallingMin) return false;
            if (p.Falling > FallingMax) return false;
            if (p.NumberofPulses < 0) return false;
            if (p.Delay < 0) return false;
            return true;
        }
        public bool ValveUp()
        {
            try
            {
                lock (this)
                {
                    // Success again depends on a line feed appearing before OK.
                    Write("PUR1VU\r");
                    Thread.Sleep(10);
                    string str = ReadTo("OK");
                    _alm = false;
                    return str.Contains("\n");
                }
            }
            catch (Exception)
            {
                _alm = true;
                return false;
            }
        }
        public bool ValveDown()
        {
            try
            {
                lock (this)
                {
                    // Sends the counterpart command to ValveUp and returns its result the same
                    // way.
                    Write("PUR1VD\r");
                    Thread.Sleep(10);
                    string str = ReadTo("OK");
                    _alm = false;
                    return str.Contains("\n");
                }
            }
            catch (Exception)
            {
                _alm = true;
                return false;
            }
        }
    }
}
#pragma warning restore //关闭编译器警告
