// Stand-in for the platform: a stream that passes everything on to another stream but leaves it
// open when it is closed itself (a writer over it may be disposed while the stream is reused).
using System.IO;

namespace PELTELOR.ElreVia.Core
{
    public class NonDisposingStreamWrapper : Stream
    {
        private readonly Stream _stream;

        public NonDisposingStreamWrapper(Stream stream)
        {
            _stream = stream;
        }

        public override bool CanRead { get { return _stream.CanRead; } }

        public override bool CanSeek { get { return _stream.CanSeek; } }

        public override bool CanWrite { get { return _stream.CanWrite; } }

        public override long Length { get { return _stream.Length; } }

        public override long Position
        {
            get { return _stream.Position; }
            set { _stream.Position = value; }
        }

        public override void Flush()
        {
            _stream.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return _stream.Read(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return _stream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            _stream.SetLength(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            _stream.Write(buffer, offset, count);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _stream.Flush();
            base.Dispose(disposing);
        }
    }
}
