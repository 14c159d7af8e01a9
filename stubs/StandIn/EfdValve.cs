// Stand-in for the EFD pulse valve (see README.md, "Stand-ins (stubs/)"). The valve's commands, reply markers and
// number formats are hidden strings; this stand-in speaks in the same placeholders, from the same
// stand-in lookup (n.ACII_Value()), and never in the hidden text. Each line the driver writes ends
// in the placeholder that names its command; a reply is two blanks, the payload and the success
// marker, as REC_Str reads it. Where a placeholder format drops a setter's number, that number
// never reaches this valve (see README.md).
using IxroNix.Control.DropDown;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace StandIn
{
    public class EfdValve : SerialStandIn
    {
        public bool PowerON;
        public bool ValveOpen;
        public string Mode = "Timed";
        public bool HeaterOn;
        public double TemperatureSV = 45.5;
        public double Temperature = 30.0;
        public double StackTemperature = 28.5;
        public double OnTime = 0.5;
        public double Cycle = 1.5;
        public ushort DispenseCount = 12;
        public int Stroke = 50;
        public int CloseVoltage = 80;
        public double OpenRamp = 0.1;
        public double CloseRamp = 0.2;
        public int OpenNum = 1;
        public int CloseNum = 2;
        public ulong ShotsCount;
        public string AlarmText = "";
        /// <summary>
        /// A test sets it: that many of the next commands are answered with the error marker.
        /// </summary>
        public int ErrorReplies;
        public readonly List<string> Commands = new List<string>();

        public EfdValve(string portName) : base(portName)
        {
        }

        private static string P(int n) => n.ACII_Value();

        private static string OnOff(bool on) => P(on ? 120 : 140);

        private static string Number(double value, string format) => value.ToString(format, CultureInfo.InvariantCulture);

        /// <summary>
        /// The marker, blanks up to the position the driver cuts the value from, then the value.
        /// </summary>
        private static string Segment(int marker, int position, string value) => P(marker).PadRight(position) + value;

        protected override int Answer(List<byte> received)
        {
            int length = LineLength(received, 0x0A);
            if (length == 0)
                return 0;
            string line = Encoding.ASCII.GetString(received.Take(length - 1).ToArray());
            Commands.Add(line);
            int start = line.LastIndexOf('<');
            string suffix = start < 0 ? "" : line.Substring(start);
            string value = start < 0 ? line : line.Substring(0, start);
            if (ErrorReplies > 0)
            {
                ErrorReplies--;
                Send("  " + P(74));
                return length;
            }
            string payload = Apply(suffix, value);
            if (payload != null)
                Send("  " + payload + P(82));
            return length;
        }

        private string Apply(string command, string value)
        {
            if (command == P(90))
            {
                return string.Join(P(54), new[]
                {
                    P(106) + OnOff(PowerON),
                    P(Mode == "Timed" ? 150 : Mode == "Purege" ? 162 : 174),
                    Segment(186, 15, CloseNum.ToString()),
                    Segment(214, 15, OpenNum.ToString()),
                    Segment(242, 7, Number(OnTime, "0000.00")),
                    Segment(256, 7, Number(Cycle, "0000.00")),
                    Segment(270, 7, DispenseCount.ToString("00000")),
                    Segment(284, 15, Stroke.ToString("0000")),
                    Segment(300, 15, Number(CloseRamp, "0000.00")),
                    Segment(328, 15, Number(OpenRamp, "0000.00")),
                    Segment(358, 15, CloseVoltage.ToString("000")),
                    Segment(388, 15, ShotsCount.ToString("0000000000"))
                });
            }
            if (command == P(410))
            {
                return string.Join(P(54), new[]
                {
                    P(430) + OnOff(HeaterOn),
                    Segment(442, 6, Number(TemperatureSV, "000.0")),
                    Segment(452, 6, Number(Temperature, "000.0")),
                    Segment(462, 8, Number(StackTemperature, "000.0"))
                });
            }
            if (command == P(476))
                return AlarmText;
            if (command == P(488))
            {
                Mode = value;
                return P(Mode == "Timed" ? 150 : Mode == "Purege" ? 162 : 174);
            }
            if (command == P(608))
            {
                ValveOpen = value == "1";
                if (ValveOpen)
                    ShotsCount++;
                return OnOff(ValveOpen);
            }
            if (command == P(624))
            {
                PowerON = value == "1";
                return OnOff(PowerON);
            }
            if (command == P(640))
            {
                // The state's name does not survive the port's ASCII encoding: each command
                // switches the heater over.
                HeaterOn = !HeaterOn;
                return OnOff(HeaterOn);
            }
            if (command == P(526))
            {
                // The count's format holds one digit placeholder: the digits stand where it does.
                string format = P(504);
                int at = format.IndexOf('0');
                string prefix = format.Substring(0, at), rest = format.Substring(at + 1);
                if (value.StartsWith(prefix) && value.EndsWith(rest) && ushort.TryParse(value.Substring(prefix.Length, value.Length - prefix.Length - rest.Length), out ushort count))
                    DispenseCount = count;
                return value;
            }
            // The times, ramps, stroke, voltage and heater setpoint: their values are echoed.
            int[] echoed = { 576, 592, 680, 696, 712, 728, 744 };
            return echoed.Any(n => command == P(n)) ? value : null;
        }
    }
}
