// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public class ValueItemReferenceT
    {
        public string BitLength { get; set; }

        public RefTypeEnumT DataType { get; set; }

        public ushort Length { get; set; }

        public string BitOffset { get; set; }

        public uint ByteOffset { get; set; }

        public string ValueItemTarget { get; set; }

        public string TextId { get; set; }
    }
}
