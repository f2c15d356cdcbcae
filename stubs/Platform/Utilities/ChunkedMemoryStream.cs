// Stand-in for the platform's Utilities assembly: a memory stream.
namespace PELTELOR.ElreVia.Utilities
{
    public class ChunkedMemoryStream : System.IO.MemoryStream
    {
        public ChunkedMemoryStream()
        {
        }

        public ChunkedMemoryStream(byte[] data) : base(data)
        {
        }

        public ChunkedMemoryStream(byte[] data, bool writable) : base(data, writable)
        {
        }

        public ChunkedMemoryStream(byte[] data, int index, int count) : base(data, index, count)
        {
        }
    }
}
