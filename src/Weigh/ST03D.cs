/*
 * Holds one load cell's serial settings, a Modbus RTU master it may share with other devices, the
 * register map of the device, and fields for its weight, zero, scale, unit, decimal places and
 * remarks. SyncPortSettings copies this object's baud rate, data bits, stop bits and parity onto
 * the master under the master's lock, changing only the settings that differ.
 */
using System;
using System.Net.Sockets;
using IxroNix.Data;
using System.Windows.Forms;
using System.IO.Ports;
using System.Threading;
using IxroNix.Communication.Modbus;

namespace IxroNix.Communication.Weigh
{
    /// <summary>
    /// 称重传感器:ST03D
    /// </summary>
    public class ST03D
    {
        #region 内部变量
        /// <summary>
        /// 命令码(16进制说明里写了)
        /// </summary>
        public enum CommandCode : ushort
        {
            /// <summary>
            /// Register addresses: the nine 第n点AD码 entries sit at 0x4 + n and the nine 第n点设定值
            /// entries at 0xD + n, so point 3 uses 0x7 and 0x10.
            /// </summary>
            AD码 = 0x0,
            测量值 = 0x1,
            设备地址 = 0x2,
            零点值 = 0x3,
            校准点数 = 0x4,
            第1点AD码 = 0x5,
            第2点AD码 = 0x6,
            第3点AD码 = 0x7,
            第4点AD码 = 0x8,
            第5点AD码 = 0x9,
            第6点AD码 = 0xA,
            第7点AD码 = 0xB,
            第8点AD码 = 0xC,
            第9点AD码 = 0xD,
            第1点设定值 = 0xE,
            第2点设定值 = 0xF,
            第3点设定值 = 0x10,
            第4点设定值 = 0x11,
            第5点设定值 = 0x12,
            第6点设定值 = 0x13,
            第7点设定值 = 0x14,
            第8点设定值 = 0x15,
            第9点设定值 = 0x16,
        }

        
        /// <summary>
        /// 0点 定义值的重量
        /// </summary>
        public Int32 ZERO;
        /// <summary>
        /// 测量的重量
        /// </summary>
        public Int32 Weight;
        /// <summary>
        /// 重量显示修正比例
        /// </summary>
        public double Scale;
        /// <summary>
        /// 单位
        /// </summary>
        public string unit;
        /// <summary>
        /// 小数位数
        /// </summary>
        public UInt16 DecimalPlaces;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks;
        /// <summary>
        /// Modbus的主机类
        /// </summary>
        public ModbusRTU Master;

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
        public StopBits StopBits = StopBits.One;
        /// <summary>
        /// 奇偶校验
        /// </summary>
        public Parity Parity;
        #endregion
        /// <summary>
        /// 串口波特率等参数设置
        /// </summary>
        void SyncPortSettings()
        {
            // Holding Master.Lock keeps another device on the same master from changing the
            // settings midway; the lock is re-entrant, so a caller that already holds it can still
            // call this.
            lock (Master.Lock)
            {
                if (Master.BaudRate != this.BaudRate) Master.BaudRate = this.BaudRate;
                if (Master.DataBits != this.DataBits) Master.DataBits = this.DataBits;
                if (Master.StopBits != this.StopBits) Master.StopBits = this.StopBits;
                if (Master.Parity != this.Parity) Master.Parity = this.Parity;
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public ST03D(ModbusRTU Master, int BaudRate = 9600, int DataBits = 8, StopBits StopBits = StopBits.One, Parity Parity =Parity.None)
        {
            // Only stores the settings; the master is not opened or changed until SyncPortSettings
            // runs.
            this.Master = Master;
            this.BaudRate = BaudRate;
            this.DataBits = DataBits;
            this.StopBits = StopBits;
            this.Parity = Parity;
        }

    }
}
