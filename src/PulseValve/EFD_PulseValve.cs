/*
 * Talks to a device over a serial port by sending one text command at a time and polling for its
 * reply, keeping the parsed results in public fields such as Mode, the on/off times, the heater
 * temperatures and ShotsCount. The DataReceived handler appends incoming bytes to a shared text
 * buffer, and REC_Str decides whether that buffer holds a complete, non-error reply and cuts out
 * its payload. Every public command method follows one pattern under lock(this): clear the buffer,
 * write the command, sleep Delay ms, poll REC_Str up to ReturnDelay times, and repeat the whole
 * attempt up to RepeatCount times. ALM reports whether the last command got a usable reply, and
 * RunTime reports how long that command took. SerialPort_Open has to succeed first, because every
 * command returns false while the port is closed.
 */
using IxroNix.Control.DropDown;
using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace IxroNix.Communication.PulseValve
{
    /// <summary>
    /// Derives from SerialPort, so callers set PortName and use IsOpen directly on this object, and
    /// the instance itself is the lock that keeps one command exchange from interleaving with
    /// another or with SerialPort_Open.
    /// </summary>
    public class EFD_PulseValve : SerialPort
    {

        /// <summary>
        /// The member name, not its number, is what SetMode sends: Value.ToString() on
        /// ModeType.Timed yields the text Timed. ReadyValveStatus and SetMode pick the member from
        /// markers in the reply.
        /// </summary>
        public enum ModeType : UInt16
        {
            Timed = 1,
            Purege = 2,
            Continuous = 3
        }
        /// <summary>
        /// Replies only ever produce 无效 or 使能; 读取 is never assigned from a reply here.
        /// SetHeaterMode sends the member's name as text.
        /// </summary>
        public enum HeaterStatusType : UInt16
        {
            无效 = 0,
            使能 = 1,
            读取 = 2,
        }

        /// <summary>
        /// Set to true by a failed open, a serial error event or a command whose last attempt got
        /// no matching reply; cleared by a successful open or command. A command that throws, or
        /// finds the port closed, leaves it unchanged.
        /// </summary>
        public bool ALM; // 置位时代表通讯报错
        /// <summary>
        /// Milliseconds taken by the most recent command method, retries included, written in each
        /// method's finally block so it is set on failure too; it is 0 when the method found the
        /// port closed.
        /// </summary>
        public Int64 RunTime;
        /// <summary>
        /// Slept once after every WriteLine before the first poll of the reply; the constructor
        /// sets 2.
        /// </summary>
        public Int32 Delay; // 数据返回延时 单位mS
        /// <summary>
        /// Number of poll rounds per attempt; each round checks REC_Str once and, if no complete
        /// reply is there yet, sleeps 1 ms. The constructor sets 500.
        /// </summary>
        public Int32 ReturnDelay; // 数据返回延时次数
        /// <summary>
        /// Number of attempts per command; with the default of 1 a command gives up after a single
        /// unanswered or non-matching reply.
        /// </summary>
        public UInt16 RepeatCount; // 重新发送次数


        /// <summary>
        /// Holds raw reply characters as they arrive, possibly across several DataReceived events.
        /// Each command empties it before writing, and REC_Str empties it when it sees the error
        /// marker; it stays null until the first such assignment.
        /// </summary>
        private string receivedStr; // 用于接收数据暂存
        /// <summary>
        /// The DataReceived handler appends under ReceivedLock, and every assignment takes it too,
        /// so a clear is not undone by an append that read the old text.
        /// </summary>
        private readonly object ReceivedLock = new object();
        /// <summary>
        /// Reads are not locked; only assignments take ReceivedLock.
        /// </summary>
        private string ReceivedStr { get { return receivedStr; } set { lock (ReceivedLock) receivedStr = value; } }
        /// <summary>
        /// Shared by every command method: reset and started inside lock(this) at the start of a
        /// command, then stopped and read in the finally block.
        /// </summary>
        private readonly Stopwatch RunTimer; // 用于计时
        /// <summary>
        /// 阀模式
        /// </summary>
        public ModeType Mode;
        /// <summary>
        /// 加热器开关状态
        /// </summary>
        public HeaterStatusType HeaterStatus;
        /// <summary>
        /// 加热器设定温度 0~100
        /// </summary>
        public Double TemperatureSV;
        /// <summary>
        /// 加热器温度
        /// </summary>
        public Double Temperature;
        /// <summary>
        /// 加热管温度
        /// </summary>
        public Double StackTemperature;
        /// <summary>
        /// 阀点胶模式点胶计数
        /// </summary>
        public UInt16 DispenseCount;
        /// <summary>
        /// 阀ON打开时间阀门高电平时间 单位ms
        /// </summary>
        public Double ON_Time;
        /// <summary>
        /// 阀OFF打开时间阀门低电平时间 单位ms
        /// </summary>
        public Double OFF_Time;
        /// <summary>
        /// 周期 ON+OFF
        /// </summary>
        public Double Cycle;
        /// <summary>
        /// 频率 单位HZ
        /// </summary>
        public Double Frequency;
        /// <summary>
        /// 阀门开关常电状态
        /// </summary>
        public Boolean PowerON;
        /// <summary>
        /// 开阀坡度 单位us
        /// </summary>
        public Double OpenRamp;
        /// <summary>
        /// 关阀坡度 单位us
        /// </summary>
        public Double CloseRamp;
        /// <summary>
        /// 开阀电压
        /// </summary>
        public Int16 OpenNum;
        /// <summary>
        /// 关阀电压
        /// </summary>
        public Int16 CloseNum;
        /// <summary>
        /// 开度
        /// </summary>
        public Int16 Stroke;
        /// <summary>
        /// 脉冲放电电压
        /// </summary>
        public Int32 CloseVoltage;
        /// <summary>
        /// 阀脉冲计数
        /// </summary>
        public UInt64 ShotsCount;
        /// <summary>
        /// 强制打开关闭阀
        /// </summary>
        public Boolean ValveON;

        /// <summary>
        /// Copy of the last payload returned by ReadyAlarm; ReadyAlarm also hands it back through
        /// its out parameter.
        /// </summary>
        public string Alarm;

        /// <summary>
        /// The format in which cycle, frequency, temperatures and ramps are shown.
        /// </summary>
        public const string NumberDecimal = "0.00";

        /// <summary>
        /// With these defaults one attempt waits about 2 ms plus 500 polls of at least 1 ms each,
        /// so an unanswered command takes roughly half a second or more before it fails.
        /// </summary>
        public EFD_PulseValve()
        {
            Delay = 2;
            ReturnDelay = 500;
            RepeatCount = 1;
            RunTimer = new Stopwatch();
        }

        /// <summary>
        /// Runs on the SerialPort event thread, not the UI thread, and appends under ReceivedLock
        /// without taking lock(this).
        /// </summary>
        private void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // The event can be raised with nothing left to read, in which case nothing is
                // appended.
                if (BytesToRead > 0)
                {
                    // The array is sized from the byte count seen at this moment; bytes arriving
                    // later are picked up by a later event.
                    Byte[] ReceivedData = new Byte[BytesToRead];
                    Read(ReceivedData, 0, ReceivedData.Length);
                    // Each += below goes through the ReceivedStr setter, which locks ReceivedLock
                    // again; Monitor locks are reentrant on the same thread, so this nests without
                    // blocking.
                    lock (ReceivedLock)
                    for (Int32 i = 0; i < ReceivedData.Length; i++)
                    {
                        // Each byte becomes the char with the same code, one character per byte,
                        // so byte 65 appends 'A'; no text decoding across bytes takes place.
                        ReceivedStr += Convert.ToString(Convert.ToChar(ReceivedData[i]));
                    }
                }
            }
            catch (Exception ex)
            {
                // The message box is shown from the serial event thread, and the buffer is emptied
                // so a half-read reply is not matched later.
                MessageBox.Show(ex.ToString());
                ReceivedStr = "";
            }
        }

        /// <summary>
        /// 串口错误信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SerialPort_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            // Any error type reported by the port raises the alarm; it stays set until a later
            // open or command succeeds.
            ALM = true;
        }


        /// <summary>
        /// 打开串口
        /// </summary>
        /// <returns></returns>
        public Boolean SerialPort_Open()
        {

            // Uses the same lock as the command methods, so a reopen waits for a running command
            // exchange to finish.
            lock (this)
            {
                try
                {
                    // 默认串口设置
                    base.BaudRate = 115200;
                    base.DataBits = 8;
                    base.Parity = Parity.None;
                    base.StopBits = StopBits.One;

                    // 强制关闭
                    if (base.IsOpen)
                        base.Close();

                    base.Open();//打开

                    // The handlers are attached only after a successful Open, once: those of an
                    // earlier open are detached first.
                    base.DataReceived -= new SerialDataReceivedEventHandler(SerialPort_DataReceived);
                    base.ErrorReceived -= new SerialErrorReceivedEventHandler(SerialPort_ErrorReceived);
                    base.DataReceived += new SerialDataReceivedEventHandler(SerialPort_DataReceived);
                    base.ErrorReceived += new SerialErrorReceivedEventHandler(SerialPort_ErrorReceived);
                    // A successful open clears any earlier alarm.
                    ALM = false;
                    return true;
                }
                catch (Exception)
                {
                    // On failure the handlers are not attached, so nothing is received until a
                    // later open succeeds.
                    ALM = true;
                    return false;
                }

            }
        }

        /// <summary>
        /// 关闭串口
        /// </summary>
        public void SerialPort_Close()
        {
            try
            {
                // Closing leaves the DataReceived and ErrorReceived handlers attached; the next
                // SerialPort_Open detaches them before attaching again, so they are not doubled.
                if (base.IsOpen)
                {
                    base.Close();
                }
            }
            catch (Exception ex)
            {
                // Errors while closing are shown to the user instead of being thrown to the
                // caller.
                MessageBox.Show(ex.ToString());
            }
        }


        /// <summary>
        /// 提取数据
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        bool REC_Str(ref String s)
        {
            // Reply rule: the error marker is checked first and wins even when the success marker
            // is also present; an error reply is dropped, so a later attempt reads its own reply.
            // Without the success marker the reply counts as not yet complete, and the caller
            // keeps polling.
            try
            {
                // ReceivedStr is never null here, since every command assigns an empty string
                // before polling. The marker is the text returned by 74.ACII_Value(), matched
                // anywhere in the buffer.
                if (ReceivedStr.Contains($"{74.ACII_Value()}"))// 数据返回错误
                {
                    ReceivedStr = "";
                    return false;
                }
                // The marker from 82.ACII_Value() counts as the sign that a reply is complete;
                // until it appears the method keeps returning false and leaves the buffer
                // untouched.
                if (!ReceivedStr.Contains($"{82.ACII_Value()}"))
                {
                    return false;
                }
                // Payload extraction drops the first two and the last four characters of the
                // buffer; below six characters there is no payload and s becomes empty.
                if (ReceivedStr.Length >= 6)// 数据有返回值
                {
                    // Example: a 10-character buffer gives Substring(2, 4), the characters at
                    // positions 2 to 5; a buffer of exactly 6 characters gives an empty payload.
                    // The buffer is not cleared on success, so a later call sees the same text.
                    s = ReceivedStr.Substring(2, ReceivedStr.Length - 6);
                }
                else
                {
                    s = "";
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is shown to the user and treated as no reply yet, so the caller
                // keeps polling.
                MessageBox.Show(ex.ToString());
                return false;
            }
        }

        #region 状态读取/设置

        /// <summary>
        /// 上电初始化
        /// </summary>
        /// <returns></returns>
        public Boolean Init()
        {
            // The valve status query runs first and the heater query only if it succeeded, so ALM
            // and RunTime afterwards describe whichever query ran last.
            if (!ReadyValveStatus())
                return false;
            if (!ReadyHeaterStatus())
                return false;
            return true;
        }

        /// <summary>
        /// 读取阀状态
        /// </summary>
        /// <returns></returns>
        public Boolean ReadyValveStatus()
        {
            /// 具体反馈参数查看说明书
            String Cmd;

            // Value receives the payload cut out by REC_Str; IsRun becomes true only when the
            // reply carries the field that ShotsCount is read from, which is what makes this query
            // count as successful.
            String Value = null;
            Boolean IsRun = false;
            try
            {
                // With the port closed the method returns false without writing anything and
                // without touching ALM; the finally block still runs and leaves RunTime at 0.
                if (IsOpen)
                {
                    // Holding the instance lock for the whole exchange keeps another command from
                    // clearing the buffer or writing while this one waits for its reply.
                    lock (this)
                    {
                        RunTimer.Reset();
                        RunTimer.Start();
                        // Emptying the buffer before writing keeps leftovers of an earlier
                        // exchange from being taken as this command's reply.
                        ReceivedStr = "";
                        // The query text comes from 90.ACII_Value(); it is the same on every
                        // attempt.
                        Cmd = 90.ACII_Value();//查询状态
                        for (Int32 i = 0; i < RepeatCount; i++)
                        {
                            // Bytes still waiting in the driver from before this attempt are
                            // dropped, though text already appended to ReceivedStr stays.
                            DiscardInBuffer();
                            DiscardOutBuffer();
                            // WriteLine appends the port's NewLine string to the command.
                            WriteLine(Cmd);

                            // Gives the device time to start answering before the first poll.
                            Thread.Sleep(Delay);
                            // Each round either finds a complete reply and stops polling, or
                            // sleeps 1 ms; after ReturnDelay rounds without a reply this attempt
                            // ends with IsRun still false.
                            for (Int32 j = 0; j < ReturnDelay; j++)
                            {
                                if (REC_Str(ref Value))
                                {
                                    // The payload is split into fields at every occurrence of the
                                    // separator text from 54.ACII_Value(); each field is then
                                    // checked against every marker below, so one field can set
                                    // several values.
                                    String[] strArr = Value.Split(54.ACII_Value());
                                    for (Int32 k = 0; k < strArr.Length; k++)
                                    {
                                        // A field carrying the marker from 106.ACII_Value() and
                                        // not the one from 128.ACII_Value() sets PowerON: the
                                        // marker from 120.ACII_Value() makes it true and the one
                                        // from 140.ACII_Value() makes it false; if both are
                                        // present the later check wins and gives false. Fields
                                        // absent from the reply leave their values unchanged.
                                        if (strArr[k].Contains(106.ACII_Value()) && strArr[k].Contains(120.ACII_Value()) && !strArr[k].Contains(128.ACII_Value()))// 阀电源开关
                                        {
                                            PowerON = true;
                                        }
                                        if (strArr[k].Contains(106.ACII_Value()) && strArr[k].Contains(140.ACII_Value()) && !strArr[k].Contains(128.ACII_Value()))// 阀电源开关
                                        {
                                            PowerON = false;
                                        }
                                        // The three mode markers are checked in turn; if one field
                                        // or several fields carry more than one, the last one
                                        // checked wins, so Continuous beats Purege, which beats
                                        // Timed.
                                        if (strArr[k].Contains(150.ACII_Value()))
                                        {
                                            Mode = ModeType.Timed;
                                        }
                                        if (strArr[k].Contains(162.ACII_Value()))
                                        {
                                            Mode = ModeType.Purege;
                                        }
                                        if (strArr[k].Contains(174.ACII_Value()))
                                        {
                                            Mode = ModeType.Continuous;
                                        }
                                        // Takes the single character at index 15 of the field, so
                                        // only a one-digit number is read; a shorter field throws
                                        // and the whole query fails through the catch block.
                                        if (strArr[k].Contains(186.ACII_Value()))
                                        {
                                            CloseNum = Convert.ToInt16(strArr[k].Substring(15, 1));
                                        }
                                        if (strArr[k].Contains(214.ACII_Value()))
                                        {
                                            OpenNum = Convert.ToInt16(strArr[k].Substring(15, 1));
                                        }
                                        // Seven characters starting at index 7 are parsed as a
                                        // double with the current culture's number format.
                                        if (strArr[k].Contains(242.ACII_Value()))
                                        {
                                            ON_Time = Convert.ToDouble(strArr[k].Substring(7, 7));
                                        }
                                        // Same position and length as ON_Time, read from the field
                                        // with the marker from 256.ACII_Value().
                                        if (strArr[k].Contains(256.ACII_Value()))
                                        {
                                            Cycle = Convert.ToDouble(strArr[k].Substring(7, 7));

                                            // Uses whatever ON_Time holds at this moment, so the
                                            // ON_Time field has to come earlier in the reply for
                                            // OFF_Time to match this reply; otherwise the previous
                                            // ON_Time is used.
                                            OFF_Time = Cycle - ON_Time;
                                            // Multiplying by 10 and dividing by 10 cancels out, so
                                            // Frequency is 1000 / Cycle: a Cycle of 4 gives 250
                                            // and a Cycle of 0.5 gives 2000. A Cycle of 0 gives
                                            // positive infinity rather than an exception.
                                            Frequency = (Convert.ToDouble(1000d / Cycle * 10d)) / 10d;
                                        }
                                        // Five characters from index 7; a number above 65535 or
                                        // non-digit text throws and fails the query through the
                                        // catch block.
                                        if (strArr[k].Contains(270.ACII_Value()))
                                        {
                                            DispenseCount = Convert.ToUInt16(strArr[k].Substring(7, 5));
                                        }
                                        // Four characters from index 15, parsed as a 16-bit signed
                                        // integer.
                                        if (strArr[k].Contains(284.ACII_Value()))
                                        {
                                            Stroke = Convert.ToInt16(strArr[k].Substring(15, 4));
                                        }
                                        // Ramp values are stored exactly as parsed; SetOpenRamp
                                        // and SetCloseRamp store their argument divided by 1000
                                        // instead.
                                        if (strArr[k].Contains(300.ACII_Value()))
                                        {
                                            CloseRamp = Convert.ToDouble(strArr[k].Substring(15, 7));
                                        }
                                        if (strArr[k].Contains(328.ACII_Value()))
                                        {
                                            OpenRamp = Convert.ToDouble(strArr[k].Substring(15, 7));
                                        }
                                        if (strArr[k].Contains(358.ACII_Value()))
                                        {
                                            // Three characters from index 15, parsed as a 32-bit
                                            // integer.
                                            CloseVoltage = Convert.ToInt32(strArr[k].Substring(15, 3));
                                        }
                                        // This field is the only one that marks the reply as
                                        // complete for this query; a reply without it leaves IsRun
                                        // false even though other fields may already have been
                                        // updated.
                                        if (strArr[k].Contains(388.ACII_Value()))
                                        {
                                            IsRun = true;
                                            ShotsCount = Convert.ToUInt64(strArr[k].Substring(15, 10));
                                        }
                                    }
                                    // Polling stops at the first complete reply whether or not it
                                    // held the ShotsCount field.
                                    break;
                                }
                                else
                                {
                                    Thread.Sleep(1);
                                }
                            }
                            // The outcome is decided once per attempt: success returns at once,
                            // otherwise the next attempt starts unless this was the last one.
                            if (IsRun)
                            {
                                ALM = false;
                                return true;
                            }
                            else
                            {
                                // Only the final attempt raises the alarm; earlier failed attempts
                                // fall through to another write of the same command.
                                if (i == RepeatCount - 1)
                                {
                                    ALM = true;
                                    return false;
                                }
                            }
                        }
                        // Reached only when RepeatCount is 0: the loop body never runs, nothing is
                        // sent, and the method reports success with ALM cleared.
                        ALM = false;
                        return true;
                    }
                }
                // Reached only when the port is closed.
                return false;
            }
            catch (Exception ex)
            {
                // A parse error or any other exception is shown to the user and reported as false,
                // but ALM keeps its previous value.
                MessageBox.Show(ex.ToString());
                return false;
            }
            finally
            {
                // Runs on every exit path, after the instance lock has already been released.
                RunTimer.Stop();
                RunTime = RunTimer.ElapsedMilliseconds;
                RunTimer.Reset();
            }
        }

        /// <summary>
        /// 读取加热器状态
        /// </summary>
        /// <returns></returns>
        public Boolean ReadyHeaterStatus()
        {
            /// 具体反馈参数查看说明书
            String Cmd;

            // Same exchange pattern as ReadyValveStatus, with success tied to the field
            // StackTemperature is read from.
            String Value = null;
            Boolean IsRun = false;
            try
            {
                if (IsOpen)
                {
                    lock (this)
                    {
                        RunTimer.Reset();
                        RunTimer.Start();
                        ReceivedStr = "";
                        // The query text comes from 410.ACII_Value().
                        Cmd = 410.ACII_Value();//查询状态
                        for (Int32 i = 0; i < RepeatCount; i++)
                        {
                            DiscardInBuffer();
                            DiscardOutBuffer();
                            WriteLine(Cmd);

                            Thread.Sleep(Delay);
                            for (Int32 j = 0; j < ReturnDelay; j++)
                            {
                                if (REC_Str(ref Value))
                                {
                                    String[] strArr = Value.Split(54.ACII_Value());
                                    for (Int32 k = 0; k < strArr.Length; k++)
                                    {
                                        // A field with the marker from 430.ACII_Value() sets
                                        // HeaterStatus from the on/off markers shared with
                                        // ReadyValveStatus; if both are present the later check
                                        // wins and gives 无效.
                                        if (strArr[k].Contains(430.ACII_Value()) && strArr[k].Contains(120.ACII_Value()))
                                        {
                                            HeaterStatus = HeaterStatusType.使能;
                                        }
                                        if (strArr[k].Contains(430.ACII_Value()) && strArr[k].Contains(140.ACII_Value()))
                                        {
                                            HeaterStatus = HeaterStatusType.无效;
                                        }
                                        // Five characters from index 6, parsed as a double with
                                        // the current culture's number format; Temperature below
                                        // uses the same position and length.
                                        if (strArr[k].Contains(442.ACII_Value()))
                                        {
                                            TemperatureSV = Convert.ToDouble(strArr[k].Substring(6, 5));
                                        }
                                        if (strArr[k].Contains(452.ACII_Value()))
                                        {
                                            Temperature = Convert.ToDouble(strArr[k].Substring(6, 5));
                                        }
                                        // Five characters from index 8; this field alone decides
                                        // whether the query counts as successful.
                                        if (strArr[k].Contains(462.ACII_Value()))
                                        {
                                            IsRun = true;
                                            StackTemperature = Convert.ToDouble(strArr[k].Substring(8, 5));
                                        }
                                    }
                                    // The first complete reply ends polling even if it lacked the
                                    // StackTemperature field, which then leads to a retry or a
                                    // failure.
                                    break;
                                }
                                else
                                {
                                    Thread.Sleep(1);
                                }
                            }
                            if (IsRun)
                            {
                                ALM = false;
                                return true;
                            }
                            else
                            {
                                if (i == RepeatCount - 1)
                                {
                                    ALM = true;
                                    return false;
                                }
                            }
                        }
                        // Reached only when RepeatCount is 0, reporting success without sending
                        // anything.
                        ALM = false;
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return false;
            }
            finally
            {
                RunTimer.Stop();
                RunTime = RunTimer.ElapsedMilliseconds;
                RunTimer.Reset();
            }
        }

        /// <summary>
        /// 读取报警
        /// </summary>
        /// <returns></returns>
        public Boolean ReadyAlarm(out String Alarm)
        {
            /// 具体反馈参数查看说明书
            String Cmd;

            String Value = null;
            Boolean IsRun = false;
            // Assigned before anything else, so a closed port, an exception or an unanswered query
            // all hand back an empty string.
            Alarm = "";
            try
            {
                if (IsOpen)
                {
                    lock (this)
                    {
                        RunTimer.Reset();
                        RunTimer.Start();
                        ReceivedStr = "";
                        // The query text comes from 476.ACII_Value().
                        Cmd = 476.ACII_Value();
                        for (Int32 i = 0; i < RepeatCount; i++)
                        {
                            DiscardInBuffer();
                            DiscardOutBuffer();
                            WriteLine(Cmd);

                            Thread.Sleep(Delay);
                            for (Int32 j = 0; j < ReturnDelay; j++)
                            {
                                if (REC_Str(ref Value))
                                {
                                    // The whole payload, possibly empty, is taken as the alarm
                                    // text without further parsing, and the public Alarm field
                                    // gets the same string.
                                    Alarm = this.Alarm = Value;
                                    // Any complete reply counts as success here, whatever its
                                    // content.
                                    IsRun = true;
                                    break;
                                }
                                else
                                {
                                    Thread.Sleep(1);
                                }
                            }
                            if (IsRun)
                            {
                                ALM = false;
                                return true;
                            }
                            else
                            {
                                if (i == RepeatCount - 1)
                                {
                                    ALM = true;
                                    return false;
                                }
                            }
                        }
                        ALM = false;
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return false;
            }
            finally
            {
                RunTimer.Stop();
                RunTime = RunTimer.ElapsedMilliseconds;
                RunTimer.Reset();
            }
        }

        #endregion

        #region 功能函数
        /// <summary>
        /// 设置阀模式
        /// </summary>
        /// <returns></returns>
        public Boolean SetMode(ModeType Value)
        {
            /// 具体反馈参数查看说明书
            String Cmd;

            // SetMode follows the same exchange pattern; success needs a reply that names one of
            // the three modes.
            String Value1 = null;
            Boolean IsRun = false;
            try
            {
                if (IsOpen)
                {
                    lock (this)
                    {
                        RunTimer.Reset();
                        RunTimer.Start();
                        ReceivedStr = "";
                        // The command is the mode's member name, such as Purege for
                        // ModeType.Purege, followed by the text from 488.ACII_Value(); a number
                        // outside the enum would be sent as its digits.
                        Cmd = $"{Value.ToString()}{488.ACII_Value()}";
                        for (Int32 i = 0; i < RepeatCount; i++)
                        {
                            DiscardInBuffer();
                            DiscardOutBuffer();
                            WriteLine(Cmd);

                            Thread.Sleep(Delay);
                            for (Int32 j = 0; j < ReturnDelay; j++)
                            {
                                if (REC_Str(ref Value1))
                                {
                                    // Mode is taken from the reply, not from the argument: a reply
                                    // naming a different mode still counts as success and stores
                                    // that mode. With several markers present the last check wins.
                                    if (Value1.Contains(150.ACII_Value()))
                                    {
                                        IsRun = true;
                                        Mode = ModeType.Timed;
                                    }
                                    if (Value1.Contains(162.ACII_Value()))
                                    {
                                        IsRun = true;
                                        Mode = ModeType.Purege;
                                    }
                                    if (Value1.Contains(174.ACII_Value()))
                                    {
                                        IsRun = true;
                                        Mode = ModeType.Continuous;
                                    }
                                    // A complete reply without any mode marker ends polling with
                                    // IsRun false, which leads to a retry or to failure.
                                    break;
                                }
                                else
                                {
                                    Thread.Sleep(1);
                                }
                            }
                            if (IsRun)
                            {
                                ALM = false;
                                return true;
                            }
                            else
                            {
                                if (i == RepeatCount - 1)
                                {
                                    ALM = true;
                                    return false;
                                }
                            }
                        }
                        ALM = false;
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return false;
            }
            finally
            {
                RunTimer.Stop();
                RunTime = RunTimer.ElapsedMilliseconds;
                RunTimer.Reset();
            }
        }

        /// <summary>
        /// 设置计数点胶次数
        /// </summary>
        /// <returns></returns>
        public Boolean SetDispenseCount(UInt16 Value)
        {
            /// 具体反馈参数查看说明书
            String Cmd;

            // SetDispenseCount succeeds only when the device echoes the value in the same format
            // it was sent in.
            String Value1 = null;
            Boolean IsRun = false;
            try
            {
                if (IsOpen)
                {
                    lock (this)
                    {
                        RunTimer.Reset();
                        RunTimer.Start();
                        ReceivedStr = "";
                        // The count is formatted with the format string from 504.ACII_Value() and
                        // followed by the text from 526.ACII_Value().
                        Cmd = $"{Value.ToString(504.ACII_Value())}{526.ACII_Value()}";
                        for (Int32 i = 0; i < RepeatCount; i++)
                        {
                            DiscardInBuffer();
                            DiscardOutBuffer();
                            WriteLine(Cmd);

                            Thread.Sleep(Delay);
                            for (Int32 j = 0; j < ReturnDelay; j++)
                            {
                                if (REC_Str(ref Value1))
                                {
                                    // The echo check searches the whole payload for the formatted
                                    // text, so it passes wherever that text appears; only then is
                                    // DispenseCount updated.
                                    if (Value1.Contains(Value.ToString(504.ACII_Value())))
                                    {
                                        DispenseCount = Value;
                                        IsRun = true;
                                    }
                                    break;
                                }
                                else
                                {
                                    Thread.Sleep(1);
                                }
                            }
                            if (IsRun)
                            {
                                ALM = false;
                                return true;
                            }
                            else
                            {
                                if (i == RepeatCount - 1)
                                {
                                    ALM = true;
                                    return false;
                                }
                            }
                        }
                        ALM = false;
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return false;
            }
            finally
            {
                RunTimer.Stop();
                RunTime = RunTimer.ElapsedMilliseconds;
                RunTimer.Reset();
            }
        }

        /// <summary>
        /// 阀开打开时间 单位 ms
        /// </summary>
        /// <returns></returns>
        public Boolean SetON_Time(Double Value)
        {
            /// 具体反馈参数查看说明书
            String Cmd;

            // SetON_Time accepts any complete reply as confirmation; the reply's content is not
            // checked.
            String Value1 = null;
            Boolean IsRun = false;
            try
            {
                if (IsOpen)
                {
                    lock (this)
                    {
                        RunTimer.Reset();
                        RunTimer.Start();
                        ReceivedStr = "";
                        // The value is sent as two whole numbers joined by the text from
                        // 558.ACII_Value(): the integer part and the hundredths. For 12.345,
                        // (Int32)(12.345 / 1) gives 12 and (Int32)(1234.5) % 100 gives 34; both
                        // casts truncate toward zero, so -1.25 gives -1 and -25. Anything past the
                        // second decimal is dropped.
                        Cmd = $"{((Int32)((Value) / 1)).ToString(538.ACII_Value())}{558.ACII_Value()}{((Int32)((Value) * (100)) % 100).ToString(564.ACII_Value())}{576.ACII_Value()}";
                        for (Int32 i = 0; i < RepeatCount; i++)
                        {
                            DiscardInBuffer();
                            DiscardOutBuffer();
                            WriteLine(Cmd);

                            Thread.Sleep(Delay);
                            for (Int32 j = 0; j < ReturnDelay; j++)
                            {
                                if (REC_Str(ref Value1))
                                {
                                    // Stores the requested value as given, including digits beyond
                                    // the hundredths that were not sent; Cycle, OFF_Time and
                                    // Frequency are not recalculated here.
                                    ON_Time = Value;
                                    IsRun = true;
                                    break;
                                }
                                else
                                {
                                    Thread.Sleep(1);
                                }
                            }
                            if (IsRun)
                            {
                                ALM = false;
                                return true;
                            }
                            else
                            {
                                if (i == RepeatCount - 1)
                                {
                                    ALM = true;
                                    return false;
                                }
                            }
                        }
                        ALM = false;
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return false;
            }
            finally
            {
                RunTimer.Stop();
                RunTime = RunTimer.ElapsedMilliseconds;
                RunTimer.Reset();
            }
        }

        /// <summary>
        /// 阀开关闭时间 单位 ms
        /// </summary>
        /// <returns></returns>
        public Boolean SetOFF_Time(Double Value)
        {
            /// 具体反馈参数查看说明书
            String Cmd;

            // SetOFF_Time builds its command like SetON_Time and also accepts any complete reply.
            String Value1 = null;
            Boolean IsRun = false;
            try
            {
                if (IsOpen)
                {
                    lock (this)
                    {
                        RunTimer.Reset();
                        RunTimer.Start();
                        ReceivedStr = "";
                        // Same integer and hundredths split as SetON_Time, ending with the text
                        // from 592.ACII_Value(); for 3.5 the parts are 3 and 50.
                        Cmd = $"{((Int32)((Value) / 1)).ToString(538.ACII_Value())}{558.ACII_Value()}{((Int32)((Value) * (100)) % 100).ToString(564.ACII_Value())}{592.ACII_Value()}";
                        for (Int32 i = 0; i < RepeatCount; i++)
                        {
                            DiscardInBuffer();
                            DiscardOutBuffer();
                            WriteLine(Cmd);

                            Thread.Sleep(Delay);
                            for (Int32 j = 0; j < ReturnDelay; j++)
                            {
                                if (REC_Str(ref Value1))
                                {
                                    // Only OFF_Time is stored; Cycle and Frequency keep the values
                                    // last read by ReadyValveStatus.
                                    OFF_Time = Value;
                                    IsRun = true;
                                    break;
                                }
                                else
                                {
                                    Thread.Sleep(1);
                                }
                            }
                            if (IsRun)
                            {
                                ALM = false;
                                return true;
                            }
                            else
                            {
                                if (i == RepeatCount - 1)
                                {
                                    ALM = true;
                                    return false;
                                }
                            }
                        }
                        ALM = false;
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return false;
            }
            finally
            {
                RunTimer.Stop();
                RunTime = RunTimer.ElapsedMilliseconds;
                RunTimer.Reset();
            }
        }

        /// <summary>
        /// 强制打开关闭阀
        /// </summary>
        /// <returns></returns>
        public Boolean ValveON_OFF(Boolean Value)
        {
            /// 具体反馈参数查看说明书
            String Cmd;

            // ValveON_OFF succeeds only when the reply carries the on marker for a true argument
            // or the off marker for a false one.
            String Value1 = null;
            Boolean IsRun = false;
            try
            {
                if (IsOpen)
                {
                    lock (this)
                    {
                        RunTimer.Reset();
                        RunTimer.Start();
                        ReceivedStr = "";
                        // Convert.ToInt32 turns true into 1 and false into 0, so the command is
                        // that digit followed by the text from 608.ACII_Value(); Math.Abs does not
                        // change either value.
                        Cmd = $"{Math.Abs(Convert.ToInt32(Value)).ToString()}{608.ACII_Value()}";
                        for (Int32 i = 0; i < RepeatCount; i++)
                        {
                            DiscardInBuffer();
                            DiscardOutBuffer();
                            WriteLine(Cmd);

                            Thread.Sleep(Delay);
                            for (Int32 j = 0; j < ReturnDelay; j++)
                            {
                                if (REC_Str(ref Value1))
                                {
                                    // A reply with the on marker confirms only a request to open;
                                    // a reply with the off marker confirms only a request to
                                    // close. A mismatching reply ends polling and leads to a retry
                                    // or failure.
                                    if (Value1.Contains(120.ACII_Value()))
                                    {
                                        if (Value)
                                        {
                                            IsRun = true;
                                        }
                                    }
                                    if (Value1.Contains(140.ACII_Value()))
                                    {
                                        if (!Value)
                                        {
                                            IsRun = true;
                                            // This break and the one after it both end the polling
                                            // loop, so the early exit does not change the outcome.
                                            break;
                                        }
                                    }

                                    break;
                                }
                                else
                                {
                                    Thread.Sleep(1);
                                }
                            }
                            // Neither ValveON nor any other field is updated; the result is
                            // reported only through the return value and ALM.
                            if (IsRun)
                            {
                                ALM = false;
                                return true;
                            }
                            else
                            {
                                if (i == RepeatCount - 1)
                                {
                                    ALM = true;
                                    return false;
                                }
                            }
                        }
                        ALM = false;
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return false;
            }
            finally
            {
                RunTimer.Stop();
                RunTime = RunTimer.ElapsedMilliseconds;
                RunTimer.Reset();
            }
        }

        /// <summary>
        /// 阀门电源开关
        /// </summary>
        /// <returns></returns>
        public Boolean ValvePowerON_OFF(Boolean Value)
        {
            /// 具体反馈参数查看说明书
            String Cmd;

            // ValvePowerON_OFF works like ValveON_OFF, checking the same on/off markers against
            // the argument.
            String Value1 = null;
            Boolean IsRun = false;
            try
            {
                if (IsOpen)
                {
                    lock (this)
                    {
                        RunTimer.Reset();
                        RunTimer.Start();
                        ReceivedStr = "";
                        // Sends 1 or 0 followed by the text from 624.ACII_Value().
                        Cmd = $"{Math.Abs(Convert.ToInt16(Value)).ToString()}{624.ACII_Value()}";
                        for (Int32 i = 0; i < RepeatCount; i++)
                        {
                            DiscardInBuffer();
                            DiscardOutBuffer();
                            WriteLine(Cmd);

                            Thread.Sleep(Delay);
                            for (Int32 j = 0; j < ReturnDelay; j++)
                            {
                                if (REC_Str(ref Value1))
                                {
                                    // A true argument needs the on marker and a false argument the
                                    // off marker. PowerON is not changed here; ReadyValveStatus is
                                    // what reads it back.
                                    if (Value1.Contains(120.ACII_Value()))
                                    {
                                        if (Value)
                                        {
                                            IsRun = true;
                                        }
                                    }
                                    if (Value1.Contains(140.ACII_Value()))
                                    {
                                        if (!Value)
                                        {
                                            IsRun = true;
                                            break;
                                        }
                                    }

                                    break;
                                }
                                else
                                {
                                    Thread.Sleep(1);
                                }
                            }
                            if (IsRun)
                            {
                                ALM = false;
                                return true;
                            }
                            else
                            {
                                if (i == RepeatCount - 1)
                                {
                                    ALM = true;
                                    return false;
                                }
                            }
                        }
                        ALM = false;
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return false;
            }
            finally
            {
                RunTimer.Stop();
                RunTime = RunTimer.ElapsedMilliseconds;
                RunTimer.Reset();
            }
        }

        /// <summary>
        /// 设置模式
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        public Boolean SetHeaterMode(HeaterStatusType Value)
        {
            String Cmd;

            // SetHeaterMode takes the new heater state from the reply, not from the argument.
            String Value1 = null;
            Boolean IsRun = false;
            try
            {
                if (IsOpen)
                {
                    lock (this)
                    {
                        RunTimer.Reset();
                        RunTimer.Start();
                        ReceivedStr = "";
                        // The command begins with the member name of the HeaterStatusType value as
                        // text from ToString, followed by the text from 640.ACII_Value().
                        Cmd = $"{Value.ToString()}{640.ACII_Value()}";
                        for (Int32 i = 0; i < RepeatCount; i++)
                        {
                            DiscardInBuffer();
                            DiscardOutBuffer();
                            WriteLine(Cmd);

                            Thread.Sleep(Delay);
                            for (Int32 j = 0; j < ReturnDelay; j++)
                            {
                                if (REC_Str(ref Value1))
                                {
                                    // The off marker is checked first and the on marker second, so
                                    // a reply holding both leaves HeaterStatus at 使能; a reply with
                                    // neither ends polling with IsRun false.
                                    if (Value1.Contains(140.ACII_Value()))
                                    {
                                        IsRun = true;
                                        HeaterStatus = HeaterStatusType.无效;
                                    }
                                    if (Value1.Contains(120.ACII_Value()))
                                    {
                                        IsRun = true;
                                        HeaterStatus = HeaterStatusType.使能;
                                    }
                                    break;
                                }
                                else
                                {
                                    Thread.Sleep(1);
                                }
                            }
                            if (IsRun)
                            {
                                ALM = false;
                                return true;
                            }
                            else
                            {
                                if (i == RepeatCount - 1)
                                {
                                    ALM = true;
                                    return false;
                                }
                            }
                        }
                        ALM = false;
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return false;
            }
            finally
            {
                RunTimer.Stop();
                RunTime = RunTimer.ElapsedMilliseconds;
                RunTimer.Reset();
            }
        }

        /// <summary>
        /// 加热温度设定
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        public Boolean SetHeaterTem(Double Value)
        {
            String Cmd;

            // SetHeaterTem accepts any complete reply as confirmation.
            String Value1 = null;
            Boolean IsRun = false;
            try
            {
                if (IsOpen)
                {
                    lock (this)
                    {
                        RunTimer.Reset();
                        RunTimer.Start();
                        ReceivedStr = "";
                        // The temperature is sent as its integer part and its tenths, each with
                        // its own format string, joined by the text from 558.ACII_Value() and
                        // ending with the text from 680.ACII_Value(). For 45.67, the parts are 45
                        // and (Int32)(456.7) % 10 = 6; further digits are dropped.
                        Cmd = $"{((Int32)((Value) / (1))).ToString(656.ACII_Value())}{558.ACII_Value()}{((Int32)((Value) * (10)) % 10).ToString(672.ACII_Value())}{680.ACII_Value()}";
                        for (Int32 i = 0; i < RepeatCount; i++)
                        {
                            DiscardInBuffer();
                            DiscardOutBuffer();
                            WriteLine(Cmd);

                            Thread.Sleep(Delay);
                            for (Int32 j = 0; j < ReturnDelay; j++)
                            {
                                if (REC_Str(ref Value1))
                                {
                                    // Stores the full requested value, so 45.67 is kept even
                                    // though 45 and 6 were sent.
                                    TemperatureSV = Value;
                                    IsRun = true;
                                    break;
                                }
                                else
                                {
                                    Thread.Sleep(1);
                                }
                            }
                            if (IsRun)
                            {
                                ALM = false;
                                return true;
                            }
                            else
                            {
                                if (i == RepeatCount - 1)
                                {
                                    ALM = true;
                                    return false;
                                }
                            }
                        }
                        ALM = false;
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return false;
            }
            finally
            {
                RunTimer.Stop();
                RunTime = RunTimer.ElapsedMilliseconds;
                RunTimer.Reset();
            }
        }

        /// <summary>
        /// 开度设定
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        public Boolean SetStroke(UInt16 Value)
        {
            String Cmd;

            // SetStroke succeeds only when the reply echoes the value in the format it was sent
            // in.
            String Value1 = null;
            Boolean IsRun = false;
            try
            {
                if (IsOpen)
                {
                    lock (this)
                    {
                        RunTimer.Reset();
                        RunTimer.Start();
                        ReceivedStr = "";
                        // The value is formatted with the format string from 656.ACII_Value() and
                        // followed by the text from 696.ACII_Value().
                        Cmd = $"{Value.ToString(656.ACII_Value())}{696.ACII_Value()}";
                        for (Int32 i = 0; i < RepeatCount; i++)
                        {
                            DiscardInBuffer();
                            DiscardOutBuffer();
                            WriteLine(Cmd);

                            Thread.Sleep(Delay);
                            for (Int32 j = 0; j < ReturnDelay; j++)
                            {
                                if (REC_Str(ref Value1))
                                {
                                    // The formatted value may appear anywhere in the payload for
                                    // the check to pass.
                                    if (Value1.Contains(Value.ToString(656.ACII_Value())))
                                    {
                                        // The cast is unchecked, so values above 32767 wrap to
                                        // negatives: 40000 is stored as -25536.
                                        Stroke = (Int16)Value;
                                        IsRun = true;
                                    }
                                    break;
                                }
                                else
                                {
                                    Thread.Sleep(1);
                                }
                            }
                            if (IsRun)
                            {
                                ALM = false;
                                return true;
                            }
                            else
                            {
                                if (i == RepeatCount - 1)
                                {
                                    ALM = true;
                                    return false;
                                }
                            }
                        }
                        ALM = false;
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return false;
            }
            finally
            {
                RunTimer.Stop();
                RunTime = RunTimer.ElapsedMilliseconds;
                RunTimer.Reset();
            }
        }

        /// <summary>
        /// 脉冲关闭电压
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        public Boolean SetCloseVoltage(UInt16 Value)
        {
            // SetCloseVoltage follows the SetStroke pattern with its own command suffix.
            String value1 = null;
            Boolean IsRun = false;
            try
            {
                if (IsOpen)
                {
                    lock (this)
                    {
                        RunTimer.Reset();
                        RunTimer.Start();
                        ReceivedStr = "";
                        // Formatted with the same format string as SetStroke and followed by the
                        // text from 712.ACII_Value().
                        String Cmd = $"{Value.ToString(656.ACII_Value())}{712.ACII_Value()}";
                        for (Int32 i = 0; i < RepeatCount; i++)
                        {
                            DiscardInBuffer();
                            DiscardOutBuffer();
                            WriteLine(Cmd);

                            Thread.Sleep(Delay);
                            for (Int32 j = 0; j < ReturnDelay; j++)
                            {
                                if (REC_Str(ref value1))
                                {
                                    if (value1.Contains(Value.ToString(656.ACII_Value())))
                                    {
                                        // CloseVoltage is 32-bit, so every UInt16 argument fits
                                        // without wrapping.
                                        CloseVoltage = Value;
                                        IsRun = true;
                                    }
                                    break;
                                }
                                else
                                {
                                    Thread.Sleep(1);
                                }
                            }
                            if (IsRun)
                            {
                                ALM = false;
                                return true;
                            }
                            else
                            {
                                if (i == RepeatCount - 1)
                                {
                                    ALM = true;
                                    return false;
                                }
                            }
                        }
                        ALM = false;
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return false;
            }
            finally
            {
                RunTimer.Stop();
                RunTime = RunTimer.ElapsedMilliseconds;
                RunTimer.Reset();
            }
        }

        /// <summary>
        /// 开坡度
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        public Boolean SetOpenRamp(UInt16 Value)
        {
            String Cmd;

            // SetOpenRamp succeeds only on an echo of the value as sent.
            String Value1 = null;
            Boolean IsRun = false;
            try
            {
                if (IsOpen)
                {
                    lock (this)
                    {
                        RunTimer.Reset();
                        RunTimer.Start();
                        ReceivedStr = "";
                        // Formatted with the format string from 538.ACII_Value(), the same one
                        // used for the integer part of the on/off times, and followed by the text
                        // from 728.ACII_Value().
                        Cmd = $"{Value.ToString(538.ACII_Value())}{728.ACII_Value()}";
                        for (Int32 i = 0; i < RepeatCount; i++)
                        {
                            DiscardInBuffer();
                            DiscardOutBuffer();
                            WriteLine(Cmd);

                            Thread.Sleep(Delay);
                            for (Int32 j = 0; j < ReturnDelay; j++)
                            {
                                if (REC_Str(ref Value1))
                                {
                                    if (Value1.Contains(Value.ToString(538.ACII_Value())))
                                    {
                                        // The stored value is the argument divided by 1000, so
                                        // 2500 is stored as 2.5, while ReadyValveStatus stores the
                                        // number read from the reply without dividing.
                                        OpenRamp = Value / 1000.0;
                                        IsRun = true;
                                    }
                                    break;
                                }
                                else
                                {
                                    Thread.Sleep(1);
                                }
                            }
                            if (IsRun)
                            {
                                ALM = false;
                                return true;
                            }
                            else
                            {
                                if (i == RepeatCount - 1)
                                {
                                    ALM = true;
                                    return false;
                                }
                            }
                        }
                        ALM = false;
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return false;
            }
            finally
            {
                RunTimer.Stop();
                RunTime = RunTimer.ElapsedMilliseconds;
                RunTimer.Reset();
            }
        }

        /// <summary>
        /// 关坡度
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        public Boolean SetCloseRamp(UInt16 Value)
        {
            String Cmd;

            // SetCloseRamp mirrors SetOpenRamp with its own command suffix.
            String Value1 = null;
            Boolean IsRun = false;
            try
            {
                if (IsOpen)
                {
                    lock (this)
                    {
                        RunTimer.Reset();
                        RunTimer.Start();
                        ReceivedStr = "";
                        // Formatted like SetOpenRamp and followed by the text from
                        // 744.ACII_Value().
                        Cmd = $"{Value.ToString(538.ACII_Value())}{744.ACII_Value()}";
                        for (Int32 i = 0; i < RepeatCount; i++)
                        {
                            DiscardInBuffer();
                            DiscardOutBuffer();
                            WriteLine(Cmd);

                            Thread.Sleep(Delay);
                            for (Int32 j = 0; j < ReturnDelay; j++)
                            {
                                if (REC_Str(ref Value1))
                                {
                                    if (Value1.Contains(Value.ToString(538.ACII_Value())))
                                    {
                                        // Divided by 1000 like OpenRamp: an argument of 800 is
                                        // stored as 0.8.
                                        CloseRamp = Value / 1000.0;
                                        IsRun = true;
                                    }
                                    break;
                                }
                                else
                                {
                                    Thread.Sleep(1);
                                }
                            }
                            if (IsRun)
                            {
                                ALM = false;
                                return true;
                            }
                            else
                            {
                                if (i == RepeatCount - 1)
                                {
                                    ALM = true;
                                    return false;
                                }
                            }
                        }
                        ALM = false;
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return false;
            }
            finally
            {
                RunTimer.Stop();
                RunTime = RunTimer.ElapsedMilliseconds;
                RunTimer.Reset();
            }
        }


        #endregion
    }
}
