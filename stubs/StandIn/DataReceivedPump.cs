// Part of the serial host stand-in (see README.md, "Stand-ins (stubs/)"). Mono never raises
// SerialPort.DataReceived; while the port is open, this raises it whenever bytes wait, on one
// thread of its own, as Windows does.
using System;
using System.IO.Ports;
using System.Reflection;
using System.Threading;

namespace StandIn
{
    public sealed class DataReceivedPump : IDisposable
    {
        private static readonly MethodInfo OnDataReceived = typeof(SerialPort).GetMethod("OnDataReceived", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(SerialDataReceivedEventArgs) }, null);
        private static readonly ConstructorInfo ArgsConstructor = typeof(SerialDataReceivedEventArgs).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(SerialData) }, null);

        private readonly SerialPort _port;
        private volatile bool _running = true;
        private readonly Thread _thread;

        public DataReceivedPump(SerialPort port)
        {
            _port = port;
            _thread = new Thread(Run) { IsBackground = true, Name = "DataReceived " + port.PortName };
            _thread.Start();
        }

        private void Run()
        {
            object[] args = { ArgsConstructor.Invoke(new object[] { SerialData.Chars }) };
            while (_running)
            {
                try
                {
                    if (_port.IsOpen && _port.BytesToRead > 0)
                        OnDataReceived.Invoke(_port, args);
                }
                catch (Exception)
                {
                    // The port closed under the pump; the next turn sees it closed.
                }
                Thread.Sleep(1);
            }
        }

        public void Dispose()
        {
            _running = false;
            _thread.Join(1000);
        }
    }
}
