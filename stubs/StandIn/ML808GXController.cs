// Stand-in for the ML808GX dispenser controller (see README.md, "Stand-ins (stubs/)"). ENQ is answered with ACK;
// a framed command (STX, two hex digits of length, the command, two hex digits of checksum, ETX)
// with A0, or with A2 when its checksum is wrong; EOT ends the exchange. It keeps pressure and
// time per channel (PH, DH, SC; CH chooses the channel), and after AH's A0 an ACK is answered with
// the current channel's pressure and time.
using IxroNix.Communication.DisController;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace StandIn
{
    public class ML808GXController : SerialStandIn
    {
        public readonly List<string> Commands = new List<string>();
        public readonly int[] Pressure = new int[400];
        public readonly int[] Time = new int[400];
        public int Channel;
        private bool _uploadAsked;

        public ML808GXController(string portName) : base(portName)
        {
        }

        protected override int Answer(List<byte> received)
        {
            switch (received[0])
            {
                case 0x05:
                    Send(new byte[] { 0x06 });
                    return 1;
                case 0x06:
                    if (_uploadAsked)
                        Send(ML808GX.FormatCommand("D0PR" + Pressure[Channel].ToString("D4") + "TI" + Time[Channel].ToString("D4")));
                    _uploadAsked = false;
                    return 1;
                case 0x02:
                    int length = LineLength(received, 0x03);
                    if (length == 0)
                        return 0;
                    string frame = Encoding.ASCII.GetString(received.Take(length).ToArray());
                    string command = length > 7 ? frame.Substring(3, length - 6) : "";
                    if (ML808GX.FormatCommand(command) != frame)
                    {
                        Send(ML808GX.FormatCommand("A2"));
                        return length;
                    }
                    Apply(command);
                    Send(ML808GX.FormatCommand("A0"));
                    return length;
                default:
                    // EOT, or a stray byte.
                    return 1;
            }
        }

        private void Apply(string command)
        {
            Commands.Add(command);
            string code = command.Substring(0, 2);
            // The channel follows the code in three digits; labelled fields come after it.
            int channel = code == "CH" || code == "PH" || code == "DH" || code == "SC" ? int.Parse(command.Substring(2, 3)) : 0;
            int Field(string label, int width) => int.Parse(command.Substring(command.IndexOf(label, 5) + 2, width));
            switch (code)
            {
                case "CH":
                    Channel = channel;
                    break;
                case "PH":
                    Pressure[channel] = Field("PR", 4);
                    break;
                case "DH":
                    Time[channel] = Field("TI", 4);
                    break;
                case "SC":
                    Pressure[channel] = Field("PR", 4);
                    Time[channel] = Field("TI", 4);
                    break;
                case "AH":
                    _uploadAsked = true;
                    break;
            }
        }
    }
}
