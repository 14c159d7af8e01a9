using System.Windows.Forms;

namespace IxroNix.Control.Forms
{
    /// <summary>
    /// The base of the machine's device windows.
    /// </summary>
    public class PLCForm : Form
    {
    }
}
