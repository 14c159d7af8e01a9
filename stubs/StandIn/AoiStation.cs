// Stand-in for the optical inspection (AOI) station (see README.md, "Stand-ins (stubs/)"): a TCP listener on
// 127.0.0.1 that answers each CRLF-ended command line with one CRLF-ended line, from what it has
// been sent. An inspection started on a PT runs until its ImageGetEnd; its result is then OK.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandIn
{
    public sealed class AoiStation : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly Dictionary<string, string> _running = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _ended = new Dictionary<string, string>();

        public string Product;
        public string LastPanelId;
        public int Heartbeats;
        /// <summary>
        /// Set by a test's own call: what would be answered OK is answered NG.
        /// </summary>
        public bool AnswersNG;

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        /// <summary>
        /// Port 0 takes a free port.
        /// </summary>
        public AoiStation(int port = 0)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = _listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var reader = new StreamReader(client.GetStream(), Encoding.UTF8))
            {
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string answer = Answer(line);
                        if (AnswersNG && answer == "OK")
                            answer = "NG";
                        byte[] reply = Encoding.UTF8.GetBytes(answer + "\r\n");
                        client.GetStream().Write(reply, 0, reply.Length);
                    }
                }
                catch (IOException)
                {
                    // The client closed the connection.
                }
            }
        }

        private string Answer(string line)
        {
            string[] fields = line.Split(',');
            lock (this)
            {
                switch (fields[0])
                {
                    case "Log":
                        Heartbeats++;
                        return "OK";
                    case "ProductChange" when fields.Length == 2:
                        Product = fields[1];
                        return "OK";
                    case "ProductData":
                        return fields.Length == 13 ? "OK" : "ERROR";
                    case "ImageGetStart" when fields.Length >= 4:
                        if (_running.ContainsKey(fields[1]))
                            return "DOING";
                        _running[fields[1]] = fields[2];
                        _ended.Remove(fields[1]);
                        LastPanelId = fields[3];
                        return "OK";
                    case "ImageGetEnd" when fields.Length == 2:
                        if (!_running.TryGetValue(fields[1], out string side))
                            return "ERROR";
                        _running.Remove(fields[1]);
                        _ended[fields[1]] = side;
                        return "OK";
                    case "ResultGet" when fields.Length == 2:
                        if (_running.ContainsKey(fields[1]))
                            return "DOING";
                        // Result, PT, side and NG code, as AoiSocket.ResultTotal holds them.
                        if (_ended.TryGetValue(fields[1], out string endedSide))
                            return "ResultGet,OK," + fields[1] + "," + endedSide + ",0";
                        return "ResultGet,NONE," + fields[1];
                    default:
                        return "ERROR";
                }
            }
        }

        public void Dispose() => _listener.Stop();
    }
}
