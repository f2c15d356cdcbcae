// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public class F_ParameterRecordDataT
    {
        public object TransferSequence { get; set; }

        public ushort Index { get; set; }

        public ushort F_ParamDescCRC { get; set; }
    }
}
