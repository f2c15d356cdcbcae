// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public class ParameterRecordDataT
    {
        public System.Collections.Generic.IEnumerable<RecordDataRefT> Ref { get; set; }

        public object TransferSequence { get; set; }

        public string Length { get; set; }

        public ushort Index { get; set; }

        public IName Name { get; set; }

        public System.Collections.IEnumerable Const { get; set; }
    }
}
