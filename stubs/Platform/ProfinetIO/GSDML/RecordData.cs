// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public class RecordData
    {
        public byte[] data { get; set; }

        public ushort index { get; set; }

        public bool isMappedLogical { get; set; }
        public string length { get; set; }
        public object transferSequence { get; set; }
    }
}
