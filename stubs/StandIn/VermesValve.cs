// Stand-in for the Vermes valve (see README.md, "Stand-ins (stubs/)"). Commands are text ending in CR; each reply
// ends in "OK". It keeps the heater setpoint, the actual temperature (one degree nearer the
// setpoint at each PUR1T?), the cycle count (one per PUR1VU/PUR1VD pair) and the six raw
// parameters.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace StandIn
{
    public class VermesValve : SerialStandIn
    {
        public int Setpoint = 25;
        public int Actual = 25;
        public uint Cycles;
        public bool Up;
        /// <summary>
        /// Rising (0.01 ms), open time (0.1 ms), falling (0.01 ms), needle lift (%), pulses and
        /// delay (0.1 ms), as PUR1PARA? reports them.
        /// </summary>
        public int[] Parameters = { 150, 25, 150, 50, 1, 12 };
        public readonly List<string> Commands = new List<string>();

        public VermesValve(string portName) : base(portName)
        {
        }

        protected override int Answer(List<byte> received)
        {
            int length = LineLength(received, 0x0D);
            if (length == 0)
                return 0;
            string command = Encoding.ASCII.GetString(received.Take(length - 1).ToArray());
            Commands.Add(command);
            string[] words = command.Split(' ');
            switch (words[0])
            {
                case "PUR1H?":
                    Reply(Setpoint.ToString());
                    break;
                case "PUR1T?":
                    Actual += Math.Sign(Setpoint - Actual);
                    Reply(Actual.ToString());
                    break;
                case "PUR1YP?":
                    Reply(Cycles.ToString());
                    break;
                case "PUR1PARA?":
                    Reply(string.Join("+\r\n", Parameters));
                    break;
                case "PUR1H" when words.Length == 2:
                    Setpoint = int.Parse(words[1]);
                    Reply("");
                    break;
                case "PUR1PARASET" when words.Length == 7:
                    Parameters = words.Skip(1).Select(int.Parse).ToArray();
                    Reply("");
                    break;
                case "PUR1VU":
                    Up = true;
                    Reply("");
                    break;
                case "PUR1VD":
                    if (Up)
                        Cycles++;
                    Up = false;
                    Reply("");
                    break;
            }
            return length;
        }

        private void Reply(string text) => Send(text + "\r\nOK");
    }
}
