// Stand-in for the WZA215 scale (see README.md, "Stand-ins (stubs/)"). ESC 'P' CR LF is answered with a weight
// line (text, '+', the number, its unit kg, CR LF); ESC 'T' CR LF zeroes the weight at the
// present load.
using System.Collections.Generic;
using System.Globalization;

namespace StandIn
{
    public class ScaleDevice : SerialStandIn
    {
        /// <summary>
        /// What lies on the scale.
        /// </summary>
        public double Load;
        public double Zero;

        public ScaleDevice(string portName) : base(portName)
        {
        }

        protected override int Answer(List<byte> received)
        {
            int length = LineLength(received, 0x0A);
            if (length == 0)
                return 0;
            if (length == 4 && received[0] == 0x1B && received[1] == 'P')
                Send("ST,+" + (Load - Zero).ToString("00000.00", CultureInfo.InvariantCulture) + "kg\r\n");
            else if (length == 4 && received[0] == 0x1B && received[1] == 'T')
                Zero = Load;
            return length;
        }
    }
}
