// Stand-in for the string table that the first commit hides (see README.md, "Stand-ins (stubs/)"). It returns a
// placeholder that names the number it was asked for, never the hidden text.
namespace ArINp1rN63qU7o9vlH
{
    public static class PQ6olKnVRt28EhGOPJ
    {
        public static string pqACblLvBu(int n)
        {
            return "<" + n + ">";
        }
    }
}

namespace IxroNix.Control.DropDown
{
    public static class HiddenStringExtensions
    {
        /// <summary>
        /// The same placeholder lookup as pqACblLvBu: the numbers are offsets into one table.
        /// </summary>
        public static string ACII_Value(this int n)
        {
            return ArINp1rN63qU7o9vlH.PQ6olKnVRt28EhGOPJ.pqACblLvBu(n);
        }
    }
}

// Stand-in for the start-up call of the tool that hides the strings: it does nothing.
namespace XoB4I3bKEkj1JteqvZ
{
    public static class okyGxZX5UFafZ6h7U1
    {
        public static void QbdevVdzZxHbh()
        {
        }
    }
}
