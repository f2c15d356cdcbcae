namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>A module as the configuration reads it from its module struct.</summary>
    internal class Module
    {
        internal uint identNr;
        internal ushort slotNumber;
        internal ushort subModuleCount;
    }
}
