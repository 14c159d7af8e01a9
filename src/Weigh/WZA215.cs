/*
 * Reads a serial scale. The constructor fixes the port at 9600 baud, 8 data bits, no parity and
 * one stop bit; Init opens it and only then attaches the receive handler; Measurement and Zero
 * write four-byte commands. Replies are parsed on the port's event thread into Weight, which keeps
 * its previous value when a reply cannot be read, so Weight changes only after Init has succeeded.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;
using System.Threading;
using System.Text;
using Microsoft.VisualBasic;
using System.Globalization;
using System.Linq;

namespace IxroNix.Communication.Weigh
{
    /// <summary>
    /// 电子秤
    /// </summary>
    public class WZA215 : SerialPort
    {
        
        /// <summary>
        /// 重量
        /// </summary>
        public double Weight;

        /// <summary>
        /// Num 3 gives COM3; nothing is opened here and no handler is attached.
        /// </summary>
        public WZA215(ushort Num)
        {         
            //串口名称
            this.PortName = "COM" + Num; 
            //波特率设置
            this.BaudRate = 9600;
            //数据位设置
            this.DataBits = 8;
            //停止位设置
            this.StopBits = StopBits.One;
            //奇偶校验
            this.Parity = Parity.None;
            //串口超时时间
            this.ReadTimeout = 50;
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns></returns>
        public bool Init()
        {
             try
            {
                // SerialPort_Open catches only UnauthorizedAccessException, so any other failure
                // from Open reaches the catch below. Each successful Init adds one more
                // subscription of the handler.
                if (SerialPort_Open() == false)
                {
                    Interaction.MsgBox(this.PortName + "端口打开失败", MsgBoxStyle.OkOnly);
                    return false;
                }
                //打开事件允许  串口接收到数据时产生的事件
                this.DataReceived += new SerialDataReceivedEventHandler(port_DataReceived);

                return true;
            }
            catch (Exception err)
            {                
                MessageBox.Show(err.ToString());
                return false;
            }                                
        }
        /// <summary>
        /// 数据接收事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void port_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            ASCIIEncoding asciiEncoding = new ASCIIEncoding();
            try
            {
                // Waiting 50 ms lets more of the reply arrive, so a line is more likely to be read
                // whole in one call.
                System.Threading.Thread.Sleep(50);

                // With fewer than six bytes buffered, nothing is read and a later event checks
                // again.
                if (this.BytesToRead > 5)
                {
                    byte[] ReceivedData = new byte[this.BytesToRead];
                    // Everything buffered is read, so any text after the first CR LF is dropped
                    // along with it.
                    this.Read(ReceivedData, 0, ReceivedData.Length);
                    string data = asciiEncoding.GetString(ReceivedData);
                    if (data.Contains("\r\n"))
                    {
                        // ^+050.OOkgOO
                        string[] Value = Strings.Split(data, "\r\n", -1, CompareMethod.Binary)[0].Split(new char[] { '+' }, StringSplitOptions.RemoveEmptyEntries);
   
                        // The text before the first CR LF is split on '+', with empty pieces
                        // removed; a single piece that contains both 'O' and 'k' sets the weight
                        // to 0.
                        if (Value.Length == 1 &&  Value[0].Contains("O") && Value[0].Contains("k"))
                        {
                                this.Weight = 0;
                        }
                        // The number ends where its unit (kg) begins.
                        else if (Value.Length>1 && double.TryParse(new string(Value[1].Trim().TakeWhile(c => !char.IsLetter(c)).ToArray()), NumberStyles.Float, CultureInfo.InvariantCulture, out double val))         
                        { 
                            // Example: the line A+12.5kg splits into A and 12.5kg, and the
                            // characters before the first letter, 12.5, parse with the invariant
                            // culture to 12.5. A line that starts with '+' gives only one piece,
                            // so its number is not read; when no branch matches, Weight is left
                            // unchanged.
                            this.Weight = val;                            
                        }
                    }
                }
             
            }
            catch (Exception err)
            {
                // Any exception in the handler, a timeout or a port closed under it, is shown
                // here, so none escapes on the serial event thread.
                Interaction.MsgBox(err.ToString(), MsgBoxStyle.OkOnly);

            }
        }
        /// <summary>
        /// 打开串口函数
        /// </summary>
        /// <returns></returns>
        public bool SerialPort_Open()
        {
            try
            {
                if (this.IsOpen)
                {
                    this.Close();
                }
                this.Open();
                return true;
            }
            catch (UnauthorizedAccessException err)
            {
                // Only this exception type is shown and turned into false; any other exception
                // reaches the caller.
                MessageBox.Show(err.ToString());
                return false;

            }
            
        }
        /// <summary>
        /// 关闭串口函数
        /// </summary>
        public void SerialPort_Close()
        {

            try
            {
                if (this.IsOpen)
                {
                    this.Close();
                }
            }
            catch (UnauthorizedAccessException err)
            {
                MessageBox.Show(err.ToString());
            }
            

        }
        /// <summary>
        /// 测定
        /// </summary>
        public void Measurement()
        {
            
                // lock(this) keeps writes from different callers on this instance from
                // overlapping; Zero takes the same lock.
                lock (this)//加锁   
                {
                    //lock用于高速大批量发送相同指令时开启，发送的指令不会全部被接收出来 当前大于100ms时最好开启
                    //AD的内部命令
                    byte[] senddata = new byte[4] { 0x1B, 0x50, 0x0D, 0x0A };

                    // A closed port sends nothing and gives no sign of it.
                    if (this.IsOpen)
                    {
                        this.Write(senddata, 0, senddata.Length);
                    }             
                }
            
        }
        /// <summary>
        /// 置零
        /// </summary>
        public void Zero()
        {
                // Same frame and locking as Measurement; only byte 1 differs.
                lock (this)//加锁   
                {
                    //lock用于高速大批量发送相同指令时开启，发送的指令不会全部被接收出来 当前大于100ms时最好开启
                    //AD的内部命令
                    byte[] senddata = new byte[4] { 0x1B, 0x54, 0x0D, 0x0A };
                    if (this.IsOpen)
                    {
                        this.Write(senddata, 0, senddata.Length);
                    }
                }
        }


    }
}
