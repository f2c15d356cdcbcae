// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class IntegerUnion
    {
        public IntegerUnion()
        {
        }
        public byte m_byte3 { get; set; }

        public byte m_byte2 { get; set; }

        public byte m_byte1 { get; set; }

        public byte m_byte0 { get; set; }

        public object m_long { get; set; }

        public object m_short0 { get; set; }

        public int m_int0 { get; set; }
    }
}
