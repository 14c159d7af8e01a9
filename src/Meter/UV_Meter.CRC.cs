using IxroNix.Communication.Modbus;
using System.Linq;

namespace IxroNix.Communication.Meter
{
    public partial class UV_Meter
    {
        /// <summary>
        /// The Modbus CRC-16 of the first length bytes of data.
        /// </summary>
        public static void CRC16(byte[] data, int length, out byte hi, out byte lo)
        {
            // ModbusRTU.CRC16 gives the two bytes in frame order, low byte first.
            byte[] crc = ModbusRTU.CRC16(data.Take(length).ToArray());
            lo = crc[0];
            hi = crc[1];
        }
    }
}
