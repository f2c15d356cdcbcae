namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>A parameter record of a submodule: its index, transfer sequence and bytes.</summary>
    internal class RecordData
    {
        internal ushort index;
        internal uint length;
        internal ushort transferSequence;
        internal byte[] data;
        internal bool isMappedLogical;
    }
}
