// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public class RecordDataRefT : ValueItemReferenceT
    {
        public string AllowedValues { get; set; }

        public RefTypeEnumT DataType { get; set; }

        public object BitOffset { get; set; }

        public object ByteOffset { get; set; }

        public bool Visible { get; set; }

        public string DefaultValue { get; set; }

        public bool Changeable { get; set; }

        public object BitLength { get; set; }

        public string TextId { get; set; }

        public object ValueItemTarget { get; set; }
    }
}
