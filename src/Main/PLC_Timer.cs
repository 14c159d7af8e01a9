using System.Diagnostics;
using System.Threading;

namespace IxroNix.Control.Main
{
    /// <summary>
    /// Raises Tick every Interval milliseconds on a thread of its own, from Start until Stop, one
    /// tick at a time. Time is the milliseconds since the previous tick.
    /// </summary>
    public class PLC_Timer
    {
        public delegate void TickEventHandler(string Key, int Time);

        public event TickEventHandler Tick;

        private readonly string Name;
        private readonly int Interval;
        private Thread _thread;
        private volatile bool _running;

        public PLC_Timer(string name, int interval)
        {
            Name = name;
            Interval = interval;
        }

        public void Start()
        {
            lock (this)
            {
                _running = true;
                if (_thread != null && _thread.IsAlive)
                    return;
                _thread = new Thread(Run) { IsBackground = true, Name = Name };
                _thread.Start();
            }
        }

        public void Stop()
        {
            _running = false;
        }

        private void Run()
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (_running)
            {
                Thread.Sleep(Interval);
                if (!_running)
                    break;
                int time = (int)watch.ElapsedMilliseconds;
                watch.Restart();
                Tick?.Invoke(Name, time);
            }
        }
    }
}
