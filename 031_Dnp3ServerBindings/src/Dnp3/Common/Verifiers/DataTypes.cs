namespace Dnp3.Common.Verifiers
{
    /// <summary>
    /// Names of the IEC data types that the DNP3 verifiers constrain.
    /// </summary>
    public static class DataTypes
    {
        public const string TYPE_STRING_BOOL = "BOOL";

        public const string TYPE_STRING_BIT = "BIT";

        public const string TYPE_STRING_DBP = "DBP";

        public const string TYPE_STRING_INT = "INT";

        public const string TYPE_STRING_DINT = "DINT";

        public const string TYPE_STRING_UDINT = "UDINT";

        public const string TYPE_STRING_REAL = "REAL";
    }
}
