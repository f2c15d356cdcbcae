// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SeekableInputStream : System.IO.Stream
    {
        public SeekableInputStream(object arg0)
        {
        }
        public override long Position { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }

        public override long Length { get { throw new System.NotImplementedException(); } }

        public override bool CanWrite { get { throw new System.NotImplementedException(); } }

        public override bool CanSeek { get { throw new System.NotImplementedException(); } }

        public override bool CanRead { get { throw new System.NotImplementedException(); } }

        public override void Write(byte[] buffer, int offset, int count) { throw new System.NotImplementedException(); }

        public override int Read(byte[] buffer, int offset, int count) { throw new System.NotImplementedException(); }

        public override void SetLength(long value) { throw new System.NotImplementedException(); }

        public override long Seek(long offset, System.IO.SeekOrigin origin) { throw new System.NotImplementedException(); }

        public override void Flush() { throw new System.NotImplementedException(); }
    }
}
