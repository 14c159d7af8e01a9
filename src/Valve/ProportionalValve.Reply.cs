using IxroNix.Data.Main.BaseStructure;

namespace IxroNix.Communication.Valve
{
    public partial class ProportionalValve
    {
        /// <summary>
        /// True when reply is a whole reply to sent: [length, command code, data…] with the length
        /// it declares and the command code of sent. Data then holds its 16-bit value, high byte
        /// first (a single data byte for the 3-byte Reset reply).
        /// </summary>
        protected bool CRC_Return(byte[] sent, byte[] reply, out Bit16_Base data)
        {
            data = new Bit16_Base();
            if (reply == null || reply.Length < 3 || reply[0] != reply.Length || reply[1] != sent[1])
            {
                return false;
            }
            data.U.FixedElementField = reply.Length == 3 ? reply[2] : (ushort)(reply[2] << 8 | reply[3]);
            return true;
        }
    }
}
