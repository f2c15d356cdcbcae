// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class CustomServiceWriter
    {
        public CustomServiceWriter(object communicationBufferSize, ushort arg1, object byteOrder, long lCommandGroup, ushort arg4, uint dwSessionId)
        {
        }
    }
}
