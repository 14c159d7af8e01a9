using IxroNix.Communication.Control;
using IxroNix.Communication.PulseValve;
using System;
using System.Windows.Forms;

namespace VermesExample
{
    /// <summary>
    /// A window holding a VermesControl bound to a Vermes valve on the COM number given on the
    /// command line (registers from DT 100), started when the window opens.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            var valve = new Vermes(int.Parse(args[0]), 100);
            var panel = new VermesControl { Dock = DockStyle.Fill };
            panel.Init(valve);
            var window = new Form { Text = "Vermes " + valve.PortName, ClientSize = panel.Size };
            window.Controls.Add(panel);
            window.Shown += (sender, e) => valve.Start();
            window.FormClosed += (sender, e) => valve.Stop();
            Application.Run(window);
        }
    }
}
