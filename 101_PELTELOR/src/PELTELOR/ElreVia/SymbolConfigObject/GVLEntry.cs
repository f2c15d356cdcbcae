namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>A variable of the generated global variable list: its name, type and upper array bound (-1: no array).</summary>
    class GVLEntry
    {
        internal readonly string Name;
        internal readonly string Type;
        internal readonly int ArrayLength;

        internal GVLEntry(string stName, string stNormalizedType, int arrayLength)
        {
            Name = stName;
            Type = stNormalizedType;
            ArrayLength = arrayLength;
        }
    }
}
