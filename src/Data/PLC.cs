namespace IxroNix.Data.PLC
{
    /// <summary>
    /// Where a PlcBase keeps its values.
    /// </summary>
    public enum ShareMemoryType
    {
        UserShareMemory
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

    /// <summary>
    /// How a PLCNumShow or PLCNumInput reads its DT register.
    /// </summary>
    public enum DT_Type
    {
        Eight_Bit_Unsigned_Integer,
        Sixteen_Bit_Unsigned_Integer,
        Sixteen_Bit_Signed_Integer,
        Thirty_Two_Bit_Unsigned_Integer
    }

    public enum ShowModeEnum
    {
        SHOW1
    }

    public enum Data_Type
    {
        U32
    }
}
