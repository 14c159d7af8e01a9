namespace IxroNix.Control.Main
{
    /// <summary>
    /// The machine's PLC state: its DT data registers, its mode and the operator logged in.
    /// </summary>
    public static class PLC
    {
        public static readonly ushort[] DTBase = new ushort[65536];

        public static UserClass User = UserClass.Common;

        public enum DT_Type
        {
            UNSIGNED,
            SIGNED,
            DOUBLE
        }

        /// <summary>
        /// Operator levels, ranked from fewest to most rights.
        /// </summary>
        public enum UserClass
        {
            Common,
            Operator,
            Engineer,
            Admin,
            Service
        }

        public static class Sys
        {
            /// <summary>
            /// Runs the machine without its devices.
            /// </summary>
            public static bool Simulation;
        }
    }
}
