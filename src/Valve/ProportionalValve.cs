/*
 * Drives valves over serial lines in two ways: ProportionalValve speaks a framed byte protocol on
 * its own port, and ProportionalValveEPV sends requests through a Modbus RTU master it may share
 * with other devices. Each ProportionalValve command builds a frame of a length byte, a command
 * code and its arguments, sizes Ack_Byte to the reply it expects, then under Lock clears the
 * buffers, writes, and polls CRC_Return while Port_DataReceived fills Ack_Byte on the port's event
 * thread. Failed attempts are resent up to RepeatCount more times, and Alarm is raised when all of
 * them fail. ProportionalValveEPV copies its own serial settings onto the master, under the
 * master's lock, before each request.
 */
using System;
using System.Data;
using System.IO.Ports;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace IxroNix.Communication.Valve
{
    /// <summary>
    /// 控制阀
    /// </summary>
    public partial class ProportionalValve : SerialPort
    {
       

        /// <summary>
        /// 返回时间
        /// </summary>
        public int ReturnDelay = 1000;
        /// <summary>
        /// 重复次数
        /// </summary>
        public ushort RepeatCount = 1;
        /// <summary>
        /// 仿真
        /// </summary>
        public static bool Simulation = false;
        /// <summary>
        /// 报警
        /// </summary>
        public bool Alarm;
        /// <summary>
        /// 锁
        /// </summary>
        public object Lock = new object();

        /// <summary>
        /// 应答字符
        /// </summary>
        protected internal byte[] Ack_Byte ;
        /// <summary>
        /// 命令码(16进制说明里写了)
        /// </summary>
        public enum CommandCode : int 
        {
            /// <summary>
            /// Each code is sent as byte 1 of a request frame, after the length byte; in
            /// ReadParameter and WriteSV the Num byte follows it, and in WriteSV two data bytes
            /// follow that.
            /// </summary>
            Reset = 0x01,
            ReadParameter = 0x0D,
            WriteParameter = 0x61,
            WriteSV = 0x21,
            ReadSV = 0x2F,
            ReadPV = 0x3F,
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="portName">串口名称</param>
        public ProportionalValve(string portName) : base(portName, 4800)
        {
            // The base constructor has already taken the port name and 4800 baud; the lines below
            // set them again, along with 8 data bits, no parity, one stop bit and CR as NewLine.
            this.NewLine = "\r";
            this.PortName = portName;
            this.BaudRate = 4800;
            this.Parity = Parity.None;
            this.DataBits = 8;
            this.StopBits = StopBits.One;
            // The handler is attached before the port is ever opened, so every reply is gathered
            // by Port_DataReceived into Ack_Byte; the command methods never read the port
            // themselves.
            this.DataReceived += new SerialDataReceivedEventHandler(Port_DataReceived);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="portName">串口名称</param>
        /// <param name="baudRate">波特率</param>
        public ProportionalValve(string portName, int baudRate) : base(portName, baudRate)
        {
            // Same settings as the 4800-baud constructor, but with the caller's baud rate.
            this.NewLine = "\r";
            this.PortName = portName;
            this.BaudRate = baudRate;
            this.Parity = Parity.None;
            this.DataBits = 8;
            this.StopBits = StopBits.One;
            this.DataReceived += new SerialDataReceivedEventHandler(Port_DataReceived);
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="portName">串口名称</param>
        /// <param name="baudRate">波特率</param>
        /// <param name="parity">奇偶校验</param>
        public ProportionalValve(string portName, int baudRate, Parity parity) : base(portName, baudRate, parity)
        {
            // Parity now comes from the caller; data bits and stop bits stay at 8 and one.
            this.NewLine = "\r";
            this.PortName = portName;
            this.BaudRate = baudRate;
            this.Parity = parity;
            this.DataBits = 8;
            this.StopBits = StopBits.One;
            this.DataReceived += new SerialDataReceivedEventHandler(Port_DataReceived);
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="portName">串口名称</param>
        /// <param name="baudRate">波特率</param>
        /// <param name="parity">奇偶校验</param>
        /// <param name="dataBits">数据位</param>
        public ProportionalValve(string portName, int baudRate, Parity parity, int dataBits) : base(portName, baudRate, parity, dataBits)
        {
            // Only the stop bits are still fixed here, at one.
            this.NewLine = "\r";
            this.PortName = portName;
            this.BaudRate = baudRate;
            this.Parity = parity;
            this.DataBits = dataBits;
            this.StopBits = StopBits.One;
            this.DataReceived += new SerialDataReceivedEventHandler(Port_DataReceived);
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="portName">串口名称</param>
        /// <param name="baudRate">波特率</param>
        /// <param name="parity">奇偶校验</param>
        /// <param name="dataBits">数据位</param>
        /// <param name="stopBits">停止位</param>
        public ProportionalValve(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits) : base(portName, baudRate, parity, dataBits, stopBits)
        {
            // Every setting comes from the caller, and the handler is attached as in the other
            // constructors.
            this.NewLine = "\r";
            this.PortName = portName;
            this.BaudRate = baudRate;
            this.Parity = parity;
            this.DataBits = dataBits;
            this.StopBits = stopBits;
            this.DataReceived += new SerialDataReceivedEventHandler(Port_DataReceived);
        }
        /// <summary>
        /// 接收事件
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private void Port_DataReceived(object d, SerialDataReceivedEventArgs e)
        {
            // Runs on the port's event thread without taking Lock, while a command method is
            // polling Ack_Byte; any exception here sets Alarm and is logged instead of escaping
            // the event thread.
            try
            {
                if (this.IsOpen)
                {

                    //缓冲区中的数据大于应答数据
                    if (this.BytesToRead >= this.Ack_Byte.Length)
                    {   //读取应答数据
                        // The length of Ack_Byte, set by the command before it writes, is the
                        // minimum reply size: the handler waits until that many bytes are
                        // buffered, then takes all of them into a fresh array, so the array can be
                        // longer than expected. Example: Reset makes Ack_Byte 3 bytes long; if 5
                        // bytes are buffered, Ack_Byte becomes a 5-byte array, and with 2 buffered
                        // nothing is read until a later event.
                        Ack_Byte = new byte[this.BytesToRead];
                        this.Read(Ack_Byte, 0, Ack_Byte.Length);
                    }
                }
                
            }
            catch (Exception err)
            {
                // An alarm raised here stays set until a command method next succeeds and clears
                // it.
                this.Alarm = true;
                Console.WriteLine(err.ToString());
            
            }


       }


        /// <summary>
        /// 重置
        /// </summary>
        /// <returns></returns>
        public bool Reset()
        {
            
                
                //响应标志
                bool Success = false;
                //指令
                byte[] Send_Byte = new byte[2];
                //仿真 直接答应成功
                if (Simulation)
                {
                    // Simulation is static, so one switch puts every ProportionalValve into
                    // simulated mode; the call then succeeds without touching the port or Lock.
                    return true;
                }
                // Lock covers the whole request and reply exchange, so two callers cannot
                // interleave frames or overwrite each other's Ack_Byte.
                lock (Lock)
                {
                    try
                    {
                        if (this.IsOpen)
                        {
                            //全10
                            Send_Byte[0] = (byte)Send_Byte.Length;
                            // The frame is {0x02, 0x01}: the length byte counts the whole frame,
                            // itself included.
                            Send_Byte[1] = (byte)ProportionalValve.CommandCode.Reset;
                            // The reply is expected to be at least 3 bytes long, and
                            // Port_DataReceived waits until that many are buffered.
                            Ack_Byte = new byte[3];
                            //  重发处理
                            for (int RepeatCount = 0; RepeatCount <= this.RepeatCount; RepeatCount++)
                            {
                                // The loop variable shadows the field and runs from 0 to
                                // this.RepeatCount inclusive, so the default of 1 gives two
                                // attempts and 0 gives one. Clearing both buffers first drops
                                // bytes left over from an earlier exchange before the new frame
                                // goes out.
                                this.DiscardInBuffer();
                                this.DiscardOutBuffer();
                                this.Write(Send_Byte, 0, Send_Byte.Length);
                                // This short pause comes before polling starts and adds to the
                                // reply wait below.
                                System.Threading.Thread.Sleep(3);
                                // Polls up to ReturnDelay times with a 1 ms sleep between polls,
                                // so the default of 1000 allows at least about a second per
                                // attempt. Each poll passes the current Ack_Byte field, so
                                // CRC_Return sees the new array as soon as Port_DataReceived has
                                // replaced it.
                                for (int i = 0; i < ReturnDelay; i++)
                                {
                                    if (CRC_Return(Send_Byte, Ack_Byte, out _))
                                    {
                                        Success = true;
                                        break;
                                    }

                                    System.Threading.Thread.Sleep(1);
                                }
                                if (Success)
                                {
                                    break;
                                }
                                else if (RepeatCount == this.RepeatCount)
                                {
                                    // Only a failure on the last attempt ends the call, raising
                                    // Alarm and returning false; earlier failures fall through to
                                    // the next resend.
                                    this.Alarm = true;
                                    return false;
                                }
                            }
                            // This line is reached only through the break on success, so an alarm
                            // left by an earlier failed call is cleared here.
                            this.Alarm = false;
                            return true;


                        }
                        else
                        {
                            // A closed port returns false but leaves Alarm as it was.
                            return false;
                        }
                    }
                    catch (Exception err)
                    {
                        // Any exception from discarding, writing or CRC_Return raises Alarm and
                        // returns false; the lock is released as the block exits.
                        this.Alarm = true;
                        Console.WriteLine(err.ToString());
                        return false;
                    }
                }
            
        }
        /// <summary>
        /// 参数读取
        /// </summary>
        /// <param name="Num"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public bool ReadParameter(byte Num,ref IxroNix.Data.Main.BaseStructure.Bit16_Base Data)
        {
            
                
                //响应标志
                bool Success = false;
                //指令
                byte[] Send_Byte = new byte[3];
                //仿真 直接答应成功
                if (Simulation)
                {
                    // In simulation Data is still assigned before the call returns, so the caller
                    // gets a defined value.
                    Data.U.FixedElementField = 0;
                    return true;
                }
                lock (Lock)
                {
                    try
                    {
                        if (this.IsOpen)
                        {
                            //全10
                            Send_Byte[0] = (byte)Send_Byte.Length;
                            // The frame is {0x03, 0x0D, Num}, and the reply is awaited until at
                            // least 4 bytes have arrived.
                            Send_Byte[1] = (byte)ProportionalValve.CommandCode.ReadParameter;
                            Send_Byte[2] = Num;
                            Ack_Byte = new byte[4];
                            //  重发处理
                            for (int RepeatCount = 0; RepeatCount <= this.RepeatCount; RepeatCount++)
                            {
                                this.DiscardInBuffer();
                                this.DiscardOutBuffer();
                                this.Write(Send_Byte, 0, Send_Byte.Length);
                                // Polling starts after 10 ms here, longer than the 3 ms Reset
                                // waits.
                                System.Threading.Thread.Sleep(10);
                                for (int i = 0; i < ReturnDelay; i++)
                                {
                                    // Data is passed as out, so every poll overwrites it; after a
                                    // failed call it holds what the last CRC_Return call produced,
                                    // not the value the caller passed in.
                                    if (CRC_Return(Send_Byte, Ack_Byte, out  Data))
                                    {
                                        Success = true;
                                        break;
                                    }

                                    System.Threading.Thread.Sleep(1);
                                }
                                if (Success)
                                {
                                    break;
                                }
                                else if (RepeatCount == this.RepeatCount)
                                {
                                    // Same retry rule as Reset: only the final attempt's failure
                                    // sets Alarm and returns false.
                                    this.Alarm = true;
                                    return false;
                                }
                            }
                            // Reached only after a successful reply, which clears any earlier
                            // alarm.
                            this.Alarm = false;
                            return true;


                        }
                        else
                        {
                            return false;
                        }
                    }
                    catch (Exception err)
                    {
                        // Exceptions end the exchange without further resends.
                        this.Alarm = true;
                        Console.WriteLine(err.ToString());
                        return false;
                    }
                }
        
        }
        /// <summary>
        /// 写入SV
        /// </summary>
        /// <param name="Num"></param>
        /// <param name="WriteData"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public bool WriteSV(byte Num, ushort WriteData, ref IxroNix.Data.Main.BaseStructure.Bit16_Base Data)
        {
            
                //响应标志
                bool Success = false;
                //指令
                byte[] Send_Byte = new byte[5];
                //仿真 直接答应成功
                if (Simulation)
                {
                    // Data is set here too, even though nothing is written to the device in
                    // simulation.
                    Data.U.FixedElementField = 0;
                    return true;
                }
                lock (Lock)
                {
                    try
                    {
                        if (this.IsOpen)
                        {
                            //全10
                            Send_Byte[0] = (byte)Send_Byte.Length;
                            // The frame is {0x05, 0x21, Num, high byte, low byte}, the last two
                            // taken from WriteData.
                            Send_Byte[1] = (byte)ProportionalValve.CommandCode.WriteSV;
                            Send_Byte[2] = Num;
                            // On a little-endian machine BitConverter.GetBytes puts the low byte
                            // first, so index 1 is the high byte and the value goes out high byte
                            // first. Example: WriteData 0x1234 gives {0x34, 0x12}, so bytes 3 and
                            // 4 become 0x12 and 0x34.
                            Send_Byte[3]  = BitConverter.GetBytes(WriteData)[1];
                            Send_Byte[4] = BitConverter.GetBytes(WriteData)[0];
                            // As in ReadParameter, Port_DataReceived waits for at least 4 reply
                            // bytes.
                            Ack_Byte = new byte[4];
                            //  重发处理
                            for (int RepeatCount = 0; RepeatCount <= this.RepeatCount; RepeatCount++)
                            {
                                this.DiscardInBuffer();
                                this.DiscardOutBuffer();
                                this.Write(Send_Byte, 0, Send_Byte.Length);
                                System.Threading.Thread.Sleep(10);
                                for (int i = 0; i < ReturnDelay; i++)
                                {
                                    // Data receives whatever CRC_Return produces from the reply,
                                    // the same way the read commands fill it.
                                    if (CRC_Return(Send_Byte, Ack_Byte, out Data))
                                    {
                                        Success = true;
                                        break;
                                    }

                                    System.Threading.Thread.Sleep(1);
                                }
                                if (Success)
                                {
                                    break;
                                }
                                else if (RepeatCount == this.RepeatCount)
                                {
                                    // The last failed attempt marks the valve as alarmed.
                                    this.Alarm = true;
                                    return false;
                                }
                            }
                            this.Alarm = false;
                            return true;


                        }
                        else
                        {
                            return false;
                        }
                    }
                    catch (Exception err)
                    {
                        // Any exception during the exchange raises Alarm and reports failure.
                        this.Alarm = true;
                        Console.WriteLine(err.ToString());
                        return false;
                    }
                }
        }

        /// <summary>
        /// 读取SV
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public bool ReadSV(ref IxroNix.Data.Main.BaseStructure.Bit16_Base Data)
        {
            
                //响应标志
                bool Success = false;
                //指令
                byte[] Send_Byte = new byte[2];
                //仿真 直接答应成功
                if (Simulation)
                {
                    Data.U.FixedElementField = 0;
                    return true;
                }
                lock (Lock)
                {
                    try
                    {
                        if (this.IsOpen)
                        {
                            //全10
                            Send_Byte[0] = (byte)Send_Byte.Length;
                            // The frame is {0x02, 0x2F} and carries no arguments.
                            Send_Byte[1] = (byte)ProportionalValve.CommandCode.ReadSV;

                            Ack_Byte = new byte[4];
                            //  重发处理
                            for (int RepeatCount = 0; RepeatCount <= this.RepeatCount; RepeatCount++)
                            {
                                this.DiscardInBuffer();
                                this.DiscardOutBuffer();
                                this.Write(Send_Byte, 0, Send_Byte.Length);
                                System.Threading.Thread.Sleep(10);
                                // i <= ReturnDelay - 1 runs the same ReturnDelay polls as the i <
                                // ReturnDelay form used elsewhere.
                                for (int i = 0; i <= ReturnDelay - 1; i++)
                                {
                                    // this.Ack_Byte is the same field the other methods pass as
                                    // Ack_Byte.
                                    if (CRC_Return(Send_Byte, this.Ack_Byte, out Data))
                                    {
                                        Success = true;
                                        break;
                                    }

                                    System.Threading.Thread.Sleep(1);
                                }
                                if (Success)
                                {
                                    break;
                                }
                                else if (RepeatCount == this.RepeatCount)
                                {
                                    this.Alarm = true;
                                    return false;
                                }
                            }
                            // A successful read clears Alarm.
                            this.Alarm = false;
                            return true;


                        }
                        else
                        {
                            return false;
                        }
                    }
                    catch (Exception err)
                    {
                        this.Alarm = true;
                        Console.WriteLine(err.ToString());
                        return false;
                    }
                }
        }
        /// <summary>
        /// 读取PV
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        
        public bool ReadPV(ref IxroNix.Data.Main.BaseStructure.Bit16_Base Data)
        {
          
                //响应标志
                bool Success = false;
                //指令
                byte[] Send_Byte = new byte[2];
                //仿真 直接答应成功
                if (Simulation)
                {
                    Data.U.FixedElementField = 0;
                    return true;
                }
                lock (Lock)
                {
                    try
                    {
                        if (this.IsOpen)
                        {
                            //全10
                            Send_Byte[0] = (byte)Send_Byte.Length;
                            // The same two-byte frame as ReadSV, with code 0x3F, read back the
                            // same way.
                            Send_Byte[1] = (byte)ProportionalValve.CommandCode.ReadPV;

                            Ack_Byte = new byte[4];
                            //  重发处理
                            for (int RepeatCount = 0; RepeatCount <= this.RepeatCount; RepeatCount++)
                            {
                                this.DiscardInBuffer();
                                this.DiscardOutBuffer();
                                this.Write(Send_Byte, 0, Send_Byte.Length);
                                System.Threading.Thread.Sleep(10);
                                // Up to ReturnDelay polls, 1 ms apart, for each attempt.
                                for (int i = 0; i <= ReturnDelay - 1; i++)
                                {
                                    if (CRC_Return(Send_Byte, Ack_Byte, out Data))
                                    {
                                        Success = true;
                                        break;
                                    }

                                    System.Threading.Thread.Sleep(1);
                                }
                                if (Success)
                                {
                                    break;
                                }
                                else if (RepeatCount == this.RepeatCount)
                                {
                                    this.Alarm = true;
                                    return false;
                                }
                            }
                            this.Alarm = false;
                            return true;


                        }
                        else
                        {
                            return false;
                        }
                    }
                    catch (Exception err)
                    {
                        // Logging comes before the alarm here, the reverse of the other methods;
                        // the outcome is the same.
                        Console.WriteLine(err.ToString());
                        this.Alarm = true;
                        return false;
                    }
                }
            
        }
    }
    /// <summary>
    /// 控制阀:EPV_RTU
    /// </summary>
    public class ProportionalValveEPV
    {
        
        /// <summary>
        /// Modbus的主机类
        /// </summary>
        public Modbus.ModbusRTU Master;

        /// <summary>
        /// 波特率
        /// </summary>
        public int BaudRate = 9600;
        /// <summary>
        /// 数据位
        /// </summary>
        public int DataBits = 8;
        /// <summary>
        /// 停止位
        /// </summary>
        public System.IO.Ports.StopBits StopBits = System.IO.Ports.StopBits.One;
        /// <summary>
        /// 奇偶校验
        /// </summary>
        public System.IO.Ports.Parity Parity;

        /// <summary>
        /// 串口波特率等参数设置
        /// </summary>
        private void SyncPortSettings()
        {

            // Monitor locks are re-entrant, so this nested lock is taken without blocking when a
            // caller such as ZeroSet already holds Master.Lock on the same thread.
            lock (Master.Lock)
            {
                // A setting is assigned only when it differs, so a master already in this device's
                // settings is left alone; if another device on the same master used other
                // settings, these lines switch them back.
                if (Master.BaudRate != this.BaudRate) Master.BaudRate = this.BaudRate;
                if (Master.DataBits != this.DataBits) Master.DataBits = this.DataBits;
                if (Master.StopBits != this.StopBits) Master.StopBits = this.StopBits;
                if (Master.Parity != this.Parity) Master.Parity = this.Parity;
            }

        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="Master"></param>
        /// <param name="BaudRate"></param>
        /// <param name="DataBits"></param>
        /// <param name="StopBits"></param>
        /// <param name="Parity"></param>
        public ProportionalValveEPV(Modbus.ModbusRTU Master, int BaudRate = 9600, int DataBits = 8, System.IO.Ports.StopBits StopBits = System.IO.Ports.StopBits.One, System.IO.Ports.Parity Parity = System.IO.Ports.Parity.None)
        {
            // Only the settings are stored; nothing is opened or sent, and they reach the master
            // on the first request.
            this.Master = Master;
            this.BaudRate = BaudRate;
            this.DataBits = DataBits;
            this.StopBits = StopBits;
            this.Parity = Parity;
        }
        /// <summary>
        /// 设置零点
        /// </summary>
        /// <param name="EPVID"></param>
        /// <returns></returns>
        public bool ZeroSet( byte EPVID)
        {
            try
            {
                // The settings and the request go out under one hold of the master's lock, so a
                // device sharing the master cannot change the settings between them.
                lock (Master.Lock)
                if (Master.IsOpen)
                {   // 串口波特率等参数设置
                    // The settings go to the master first, so the request below uses this device's
                    // baud rate and framing; that request asks for register 3 of slave EPVID to be
                    // set to 1.
                    this.SyncPortSettings();
                    //设置  寄存器 地址 写入值
                    bool Result = Master.WriteSingleRegister(EPVID, 3, 1);
                    // The 1 ms sleep runs while Master.Lock is still held, so the next request
                    // from any device on this master starts at least that much later.
                    System.Threading.Thread.Sleep(1);
                    return Result;
                }
                // Reached when the port is closed; the lock covers only the if statement, so it
                // has already been released here.
                return false;
            }
            catch (Exception)
            {
                // Any exception, including one raised while the port settings change, gives false.
                return false;
            }
        }
        /// <summary>
        /// 设置压力值
        /// </summary>
        /// <param name="EPVID"></param>
        /// <param name="PressureValue"></param>
        /// <returns></returns>
        public bool PressureSet( byte EPVID, ushort PressureValue)
        {
            // Same sequence as ZeroSet, but it asks for PressureValue to be written to register 0
            // of slave EPVID.
            try
            {
                lock (Master.Lock)
                if (Master.IsOpen)
                {   // 串口波特率等参数设置 | 如果串口被强制改变 也会重新初始化波特率
                    this.SyncPortSettings();
                    //设置  寄存器 地址 写入值
                    bool Result = Master.WriteSingleRegister(EPVID, 0, PressureValue);
                    System.Threading.Thread.Sleep(1);
                    return Result;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 获取压力值
        /// </summary>
        /// <param name="EPVID"></param>
        /// <returns></returns>
        public ushort PressureGet(byte EPVID)
        {
            try
            {
                // The value starts at 0, so a closed port returns 0, and the catch below returns 0
                // as well; these cases look the same to the caller as a reading of 0.
                ushort pressureValue = 0;
                lock (Master.Lock)
                if (Master.IsOpen)
                {   // 串口波特率等参数设置 | 如果串口被强制改变 也会重新初始化波特率
                    // Reads one input register at address 0 of slave EPVID and keeps the first
                    // element of the result.
                    this.SyncPortSettings();
                    //获取获取读取的内容
                    pressureValue = Master.ReadInputRegisters(EPVID, 0, 1)[0];
                    System.Threading.Thread.Sleep(1);
                }
                return pressureValue;
            }
            catch (Exception)
            {
                // Any exception, including an empty result, also gives 0.
                return 0;
            }
        }
    }
}
