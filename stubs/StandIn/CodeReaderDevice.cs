// Stand-in for the VCR code reader (see README.md, "Stand-ins (stubs/)"): a trigger (16 54 0D, or 67 0D) is
// answered with the code in front of it, as one line ending in CR.
using System.Collections.Generic;

namespace StandIn
{
    public class CodeReaderDevice : SerialStandIn
    {
        /// <summary>
        /// The code in front of the reader.
        /// </summary>
        public string Code = "";
        public int Triggers;

        public CodeReaderDevice(string portName) : base(portName)
        {
        }

        protected override int Answer(List<byte> received)
        {
            int length = LineLength(received, 0x0D);
            if (length == 0)
                return 0;
            if ((length == 3 && received[0] == 0x16 && received[1] == 0x54) || (length == 2 && received[0] == 0x67))
            {
                Triggers++;
                Send(Code + "\r");
            }
            return length;
        }
    }
}
