// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online.GwClient
{
    public class ENDIANNESS
    {
        public static byte LITTLE { get; set; }
    }
}
