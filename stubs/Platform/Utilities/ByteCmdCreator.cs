// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class ByteCmdCreator
    {
        public ByteCmdCreator(int arg0, int m_iPointerSizeBytes, System.Version m_vRTI, PELTELOR.ElreVia.Core.LanguageModel.ByteOrder m_byteOrderTarget, bool m_bNewVFTable)
        {
        }
        public System.Collections.Generic.IList<byte> ByteCode { get; set; }
    }
}
