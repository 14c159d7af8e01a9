using System;

namespace IxroNix.Control.Main
{
    /// <summary>
    /// A value kept in the DT register at Addr, scaled by Decimals places: UNSIGNED and SIGNED
    /// take one 16-bit register, DOUBLE a 32-bit value over Addr (low word) and Addr + 1.
    /// </summary>
    public class DoubleClass
    {
        private readonly ushort[] DT;
        private readonly PLC.DT_Type Type;
        public readonly ushort Addr;
        private readonly int Decimals;

        public DoubleClass(ushort[] DT, PLC.DT_Type type, ushort addr, int decimals)
        {
            this.DT = DT;
            Type = type;
            Addr = addr;
            Decimals = decimals;
        }

        private double Scale => Math.Pow(10, Decimals);

        public double Value
        {
            get
            {
                switch (Type)
                {
                    case PLC.DT_Type.SIGNED:
                        return (short)DT[Addr] / Scale;
                    case PLC.DT_Type.DOUBLE:
                        return (uint)(DT[Addr] | DT[Addr + 1] << 16) / Scale;
                    default:
                        return DT[Addr] / Scale;
                }
            }
            set
            {
                long raw = (long)Math.Round(value * Scale);
                DT[Addr] = unchecked((ushort)raw);
                if (Type == PLC.DT_Type.DOUBLE)
                    DT[Addr + 1] = unchecked((ushort)(raw >> 16));
            }
        }
    }
}
