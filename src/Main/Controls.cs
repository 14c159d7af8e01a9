using IxroNix.Control.Main;
using IxroNix.Data.PLC;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxroNix.Control.Control
{
    /// <summary>
    /// The machine's numeric input. EEnabled enables and disables it; the other machine
    /// properties only hold their value.
    /// </summary>
    public class MyNumericUpDown : NumericUpDown
    {
        public bool EEnabled { get { return Enabled; } set { Enabled = value; } }
        public UserClass UserClass { get; set; }
        public bool ClickEdit { get; set; }
        public bool Door { get; set; }
        public bool Home { get; set; }
        public bool Man { get; set; }
        public int ProgramNum { get; set; }
        public int UnitNum { get; set; }
        public double MaxDifferent { get; set; }
    }

    /// <summary>
    /// The machine's button. EEnabled enables and disables it; the other machine properties only
    /// hold their value.
    /// </summary>
    public class MyButton : Button
    {
        public enum ColorThemeEnum
        {
            Default
        }

        public bool EEnabled { get { return Enabled; } set { Enabled = value; } }
        public UserClass UserClass { get; set; }
        public bool Door { get; set; }
        public bool Home { get; set; }
        public bool Man { get; set; }
        public int ProgramNum { get; set; }
        public int UnitNum { get; set; }
        public ColorThemeEnum ColorTheme { get; set; }
        public bool AutoCheck { get; set; }
        public bool Checked { get; set; }
        public bool CheckedProminent { get; set; }
        public bool CheckedTextDifferent { get; set; }
        public Color CustomForeColor { get; set; }
        public Color OffColor { get; set; }
        public Color OnColor { get; set; }
        public int ImageKeyNum { get; set; }
        public uint PressDownTime { get; set; }
        public ContentAlignment StickAlign { get; set; }
        public int StickDistance { get; set; }
        public int StickHeight { get; set; }
    }

    /// <summary>
    /// The machine's radio button. EEnabled enables and disables it; the other machine properties
    /// only hold their value.
    /// </summary>
    public class MyRadioButton : RadioButton
    {
        public bool EEnabled { get { return Enabled; } set { Enabled = value; } }
        public UserClass UserClass { get; set; }
        public bool Door { get; set; }
        public bool Home { get; set; }
        public bool Man { get; set; }
        public int ProgramNum { get; set; }
        public int UnitNum { get; set; }
        public Color CustomForeColor { get; set; }
    }

    /// <summary>
    /// Shows the DT register at Addr as DoubleClass reads it (DTType, DecimalPlaces) and keeps it
    /// current on screen.
    /// </summary>
    public class PLCNumShow : TextBox
    {
        public int Addr { get; set; }
        public ushort DecimalPlaces { get; set; }
        public DT_Type DTType { get; set; }
        public bool EEnabled { get { return Enabled; } set { Enabled = value; } }
        public UserClass UserClass { get; set; }
        public bool Door { get; set; }
        public bool Home { get; set; }
        public bool Man { get; set; }
        public int ProgramNum { get; set; }
        public int UnitNum { get; set; }
        public ShowModeEnum ShowMode { get; set; }
        public Data_Type Type { get; set; }

        private readonly Timer _refresh = new Timer { Interval = 100 };

        public PLCNumShow()
        {
            ReadOnly = true;
            // While the user types into an input, the register does not overwrite the text.
            _refresh.Tick += (sender, e) => { if (!Focused) ShowValue(); };
            _refresh.Start();
        }

        protected DoubleClass Register => new DoubleClass(PLC.DTBase,
            DTType == DT_Type.Sixteen_Bit_Signed_Integer ? PLC.DT_Type.SIGNED
            : DTType == DT_Type.Thirty_Two_Bit_Unsigned_Integer ? PLC.DT_Type.DOUBLE : PLC.DT_Type.UNSIGNED,
            (ushort)Addr, DecimalPlaces);

        protected void ShowValue()
        {
            Text = Register.Value.ToString("F" + DecimalPlaces);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _refresh.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A PLCNumShow that also writes a value the user enters (Enter, or leaving the input) into
    /// its register, when WriteEnabled and within Minimum..Maximum.
    /// </summary>
    public class PLCNumInput : PLCNumShow
    {
        public double Minimum { get; set; }
        public double Maximum { get; set; } = 100;
        public bool WriteEnabled { get; set; }
        public int AddrMaxMin { get; set; }
        public string LogName { get; set; }
        public double MaxDifferent { get; set; }

        public PLCNumInput()
        {
            ReadOnly = false;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Enter)
                WriteValue();
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            WriteValue();
        }

        private void WriteValue()
        {
            if (WriteEnabled && double.TryParse(Text, out double value) && value >= Minimum && value <= Maximum)
                Register.Value = value;
            ShowValue();
        }
    }
}
