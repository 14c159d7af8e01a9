namespace IxroNix.Data.Main.BaseStructure
{
    /// <summary>
    /// A 16-bit value; U.FixedElementField holds it.
    /// </summary>
    public struct Bit16_Base
    {
        public Word U;

        public struct Word
        {
            public ushort FixedElementField;
        }
    }
}
