// The stand-in program (see README.md, "Stand-ins (stubs/)"): one sub-command a stand-in device or station.
using System;
using System.Linq;
using System.Threading;

namespace StandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: StandIn.exe modbus PORT ADDRESS... | ml808gx PORT | valve PORT | uv PORT ADDRESS | scale PORT LOAD | reader PORT CODE | vermes PORT | efd PORT | aoi TCPPORT");
                return 2;
            }
            IDisposable standIn;
            switch (args[0])
            {
                case "aoi":
                    standIn = new AoiStation(int.Parse(args[1]));
                    break;
                case "ml808gx":
                    standIn = new ML808GXController(args[1]);
                    break;
                case "valve":
                    standIn = new ProportionalValveDevice(args[1]);
                    break;
                case "uv":
                    standIn = new UVMeterDevice(args[1], args.Length > 2 ? byte.Parse(args[2]) : (byte)1);
                    break;
                case "scale":
                    standIn = new ScaleDevice(args[1]) { Load = args.Length > 2 ? double.Parse(args[2]) : 0 };
                    break;
                case "reader":
                    standIn = new CodeReaderDevice(args[1]) { Code = args.Length > 2 ? args[2] : "" };
                    break;
                case "vermes":
                    standIn = new VermesValve(args[1]);
                    break;
                case "efd":
                    standIn = new EfdValve(args[1]);
                    break;
                case "modbus":
                    // With no address after the port, the slave serves address 1 only.
                    standIn = new ModbusSlave(args[1], args.Skip(2).Select(byte.Parse).DefaultIfEmpty((byte)1).ToArray());
                    break;
                default:
                    Console.Error.WriteLine("unknown stand-in: " + args[0]);
                    return 2;
            }
            Console.WriteLine(args[0] + " stand-in on " + args[1] + "; Ctrl+C ends it.");
            using (standIn)
            {
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
