// Stand-in for the platform's byte orders of a target as the gateway's native client library
// reports them.
namespace PELTELOR.ElreVia.Core.Online.GwClient
{
    public static class ENDIANNESS
    {
        public const byte LITTLE = 0;
        public const byte BIG = 1;
    }
}
