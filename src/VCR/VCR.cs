using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace  IxroNix.Communication.VCR
{
    /// <summary>
    /// 读码器
    /// </summary>
    public class VCR : SerialPort
    {
        /// <summary>
        /// 接收的字符串
        /// </summary>
        public string Rxstr;
        /// <summary>
        /// 报警
        /// </summary>
        public bool ALM = false;
        /// <summary>
        /// 返回时间
        /// </summary>
        public static int ReturnDelay = 100;
        /// <summary>
        /// 返回值
        /// </summary>
        public bool IsOK;
  
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="NUM">串口号 COM + NUM</param>
        public VCR(short NUM)
        {         
            //串口名称
            this.PortName = "COM" + NUM.ToString();

            //波特率设置
            this.BaudRate = 9600;

            //数据位设置
            this.DataBits = 8;
            //奇偶校验
            this.Parity = Parity.None;

            //停止位设置
            this.StopBits = StopBits.One;
            //串口超时时间
            this.ReadTimeout = 50;
            // The reader ends its answers in CR, as its commands end.
            this.NewLine = "\r";
   
            //打开事件 串口接收到数据时产生的事件
            this.DataReceived += new SerialDataReceivedEventHandler(port_DataReceived);
            //错误接收事件
            this.ErrorReceived += new SerialErrorReceivedEventHandler(port_ErrorReceived);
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
                // ALM is cleared on a good open and set on any failure, so it shows the result of
                // the last open and of line errors.
                ALM = false;
                return true;
            }
            catch (Exception err)
            {
                MessageBox.Show(err.ToString());
                ALM = true;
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
            catch (Exception err)
            {
                MessageBox.Show(err.ToString());
            }
            

        }
        /// <summary>
        /// 数据接收事件
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private void port_DataReceived(object d, SerialDataReceivedEventArgs e)
        {

            try
            {
                // ReadLine waits for the line ending CR; if it has not arrived within the 50 ms
                // ReadTimeout, a TimeoutException is raised and shown.
                if (this.BytesToRead>0)
                {
                    this.Rxstr = this.ReadLine();
                    // IsOK is the flag callers poll; it is set only after a full line has been
                    // stored in Rxstr.
                    this.IsOK = true;
                }
                
            }
            catch (TimeoutException err)
            {

                MessageBox.Show(err.ToString());
                
            }
        }
        /// <summary>
        /// 查询（手动）
        /// </summary>
        public void Send_MD()
        {
            byte[] data = new byte[3] { 0x16, 0x54, 0x0d};
            if (this.IsOpen)
            { 
                       // Rxstr and IsOK are cleared before the trigger is written, so an answer to
                       // an earlier trigger cannot be taken for this one.
                       this.Rxstr = "";
                        this.IsOK = false;
                        this.Write(data, 0, data.Length);
            }

        }
        /// <summary>
        /// 查询（程序）
        /// </summary>
        public void Send()
        {
            byte[] data = new byte[] { 0x67, 0x0D};//g
    
            if (this.IsOpen)
            {
            
                        // Unlike Send_MD, Rxstr is not cleared here, so it still holds the last
                        // text until the new line arrives.
                        this.IsOK = false;
                        this.Write(data, 0, data.Length);
            }
        }
        /// <summary>
        /// 错误接收事件
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private void port_ErrorReceived(object d, SerialErrorReceivedEventArgs e)
        {
            // Any line error raised by the port sets the alarm; it is cleared only by a later
            // successful SerialPort_Open.
            ALM = true;
        }

    }

}
