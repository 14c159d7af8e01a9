// Part of the device stand-ins (see README.md, "Stand-ins (stubs/)"): a device on the far end of a
// pseudo-terminal pair. It collects what the driver writes and answers each whole request.
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace StandIn
{
    public abstract class SerialStandIn : IDisposable
    {
        protected readonly SerialPort Port;
        private readonly List<byte> _received = new List<byte>();
        private volatile bool _running = true;
        private readonly Thread _thread;

        protected SerialStandIn(string portName)
        {
            Port = new SerialPort(portName, 9600) { ReadTimeout = 20 };
            Port.Open();
            _thread = new Thread(Run) { IsBackground = true, Name = GetType().Name };
            _thread.Start();
        }

        /// <summary>
        /// Answers the first whole request at the start of received and returns how many bytes it
        /// used; 0 while that request is not yet whole.
        /// </summary>
        protected abstract int Answer(List<byte> received);

        protected void Send(byte[] data) => Port.Write(data, 0, data.Length);

        protected void Send(string text) => Send(Encoding.ASCII.GetBytes(text));

        /// <summary>
        /// The length of the first line ending in end, or 0 when none has come yet.
        /// </summary>
        protected static int LineLength(List<byte> received, byte end)
        {
            int index = received.IndexOf(end);
            return index < 0 ? 0 : index + 1;
        }

        private void Run()
        {
            byte[] buffer = new byte[512];
            while (_running)
            {
                int count;
                try
                {
                    count = Port.Read(buffer, 0, buffer.Length);
                }
                catch (TimeoutException)
                {
                    continue;
                }
                catch (Exception)
                {
                    if (!_running)
                        break;
                    Thread.Sleep(10);
                    continue;
                }
                lock (this)
                {
                    for (int i = 0; i < count; i++)
                        _received.Add(buffer[i]);
                    int used;
                    while (_received.Count > 0 && (used = Answer(_received)) > 0)
                        _received.RemoveRange(0, used);
                }
            }
        }

        public void Dispose()
        {
            _running = false;
            _thread.Join(1000);
            Port.Close();
        }
    }
}
