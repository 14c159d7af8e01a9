// Part of the serial host stand-in (see README.md, "Stand-ins (stubs/)"): two linked pseudo-terminals from
// socat. What one end writes, the other reads.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace StandIn
{
    public sealed class PtyPair : IDisposable
    {
        public readonly string A;
        public readonly string B;
        private readonly Process _socat;

        /// <summary>
        /// Links named a and b (paths; a bare name such as COM7 is made in the current folder).
        /// </summary>
        public PtyPair(string a, string b)
        {
            A = Path.GetFullPath(a);
            B = Path.GetFullPath(b);
            _socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={A} pty,raw,echo=0,link={B}") { UseShellExecute = false });
            for (int i = 0; i < 500 && !(File.Exists(A) && File.Exists(B)); i++)
                Thread.Sleep(10);
            if (!File.Exists(A) || !File.Exists(B))
                throw new IOException("socat made no pseudo-terminal pair");
        }

        public void Dispose()
        {
            if (!_socat.HasExited)
                _socat.Kill();
            _socat.WaitForExit();
            File.Delete(A);
            File.Delete(B);
        }
    }
}
