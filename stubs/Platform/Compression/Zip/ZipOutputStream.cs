// Stand-in for the platform's zip library: writes a zip file entry by entry (System.IO.Compression);
// what is written after PutNextEntry goes into that entry.
using System;
using System.IO;
using System.IO.Compression;

namespace PELTELOR.ElreVia.Compression.Zip
{
    public class ZipOutputStream : Stream
    {
        readonly ZipArchive _archive;
        Stream _entryStream;
        CompressionLevel _level = CompressionLevel.Optimal;

        public ZipOutputStream(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            _archive = new ZipArchive(stream, ZipArchiveMode.Create, true);
        }

        /// <summary>0 stores, 1 to 5 compress fast, above that compress best.</summary>
        public void SetLevel(int nLevel)
        {
            _level = nLevel <= 0 ? CompressionLevel.NoCompression : nLevel <= 5 ? CompressionLevel.Fastest : CompressionLevel.Optimal;
        }

        /// <summary>The zip file comment is not written.</summary>
        public void SetComment(string stComment)
        {
        }

        public void PutNextEntry(ZipEntry entry)
        {
            if (entry == null)
                throw new ArgumentNullException("entry");
            CloseEntry();
            ZipArchiveEntry archiveEntry = _archive.CreateEntry(entry.Name, _level);
            archiveEntry.LastWriteTime = entry.DateTime;
            _entryStream = archiveEntry.Open();
        }

        public void CloseEntry()
        {
            if (_entryStream != null)
            {
                _entryStream.Dispose();
                _entryStream = null;
            }
        }

        /// <summary>Writes the zip file's directory; the stream it writes to stays open.</summary>
        public void Finish()
        {
            CloseEntry();
            _archive.Dispose();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (_entryStream == null)
                throw new InvalidOperationException("No zip entry has been begun.");
            _entryStream.Write(buffer, offset, count);
        }

        public override void Flush()
        {
        }

        public override bool CanRead { get { return false; } }

        public override bool CanSeek { get { return false; } }

        public override bool CanWrite { get { return true; } }

        public override long Length { get { throw new NotSupportedException(); } }

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }
    }
}
