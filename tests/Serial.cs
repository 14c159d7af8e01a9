using StandIn;
using System;
using System.IO;
using System.Threading;
using Xunit;

namespace IxroNix.Communication.Tests
{
    /// <summary>
    /// A pseudo-terminal pair for one test: the driver opens Driver, the stand-in Device.
    /// </summary>
    public sealed class Line : IDisposable
    {
        private readonly PtyPair _pair;
        public string Driver => _pair.A;
        public string Device => _pair.B;

        /// <summary>
        /// With a name such as COM7 the driver's end is that link in the current folder, where
        /// Mono opens a port named "COM" + number.
        /// </summary>
        public Line(string driverName = null)
        {
            string name = Path.Combine(Path.GetTempPath(), "line-" + Guid.NewGuid().ToString("N"));
            _pair = new PtyPair(driverName ?? name + "-driver", name + "-device");
        }

        public void Dispose() => _pair.Dispose();

        public static void WaitUntil(Func<bool> condition, int milliseconds = 3000)
        {
            for (int i = 0; i < milliseconds / 5 && !condition(); i++)
                Thread.Sleep(5);
            Assert.True(condition());
        }
    }
}
