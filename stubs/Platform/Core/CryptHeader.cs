// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class CryptHeader
    {
        public int ServiceLength { get; set; }

        public int TlsBlockCount { get; set; }
    }
}
