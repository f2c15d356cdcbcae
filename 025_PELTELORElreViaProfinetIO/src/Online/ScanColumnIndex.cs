namespace PELTELOR.ElreVia.ProfinetIO.Online
{
    /// <summary>
    /// Columns of the tree-table of the scan dialog
    /// </summary>
    class ScanColumnIndex
    {
        /// <summary>
        /// These are logical column indices. IdentNr keeps its index even when the column is
        /// hidden, and ScanTableNode shifts the later indices past it.
        /// </summary>
        internal const int DeviceName = 0;
        internal const int DeviceType = DeviceName + 1;
        internal const int StationName = DeviceType + 1;
        internal const int IdentNr = StationName + 1;
        internal const int MAC = IdentNr + 1;
        internal const int IP = MAC + 1;
        internal const int SubnetMask = IP + 1;
    }
}
