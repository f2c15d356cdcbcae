// Stand-in for the platform's zip library: reads the entries of a zip file (System.IO.Compression).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace PELTELOR.ElreVia.Compression.Zip
{
    public class ZipFile : IEnumerable<ZipEntry>
    {
        readonly ZipArchive _archive;
        readonly List<ZipEntry> _entries;

        public ZipFile(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            try
            {
                _archive = new ZipArchive(stream, ZipArchiveMode.Read, true);
                _entries = _archive.Entries.Select(e => new ZipEntry(e.FullName) { DateTime = e.LastWriteTime.DateTime, Size = e.Length }).ToList();
            }
            catch (InvalidDataException ex)
            {
                throw new ZipException("The stream holds no zip file.", ex);
            }
        }

        public ZipFile(string stFileName)
            : this(File.OpenRead(stFileName))
        {
        }

        public IEnumerator<ZipEntry> GetEnumerator()
        {
            return _entries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>The entry of that name (in any case), or null.</summary>
        public ZipEntry GetEntry(string stName)
        {
            return _entries.FirstOrDefault(e => string.Equals(e.Name, stName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The entry's uncompressed contents, to read from the start.</summary>
        public Stream GetInputStream(ZipEntry entry)
        {
            if (entry == null)
                throw new ArgumentNullException("entry");
            ZipArchiveEntry archiveEntry = _archive.GetEntry(entry.Name);
            if (archiveEntry == null)
                throw new ZipException("The zip file has no entry " + entry.Name + ".");
            var memory = new MemoryStream();
            using (Stream input = archiveEntry.Open())
                input.CopyTo(memory);
            memory.Position = 0;
            return memory;
        }

        public void Close()
        {
            _archive.Dispose();
        }
    }
}
