// Stand-in for the platform: the output buffer of a communication channel, held in memory.
namespace PELTELOR.ElreVia.Core
{
    public class NativeHeapOutStream : System.IO.MemoryStream
    {
        public NativeHeapOutStream(int rawCommunicationBufferSize) : base(rawCommunicationBufferSize)
        {
        }
    }
}
