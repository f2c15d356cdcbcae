// Stand-in for the platform's binary archive reader (see ArchiveValueWriter for the format).
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// Keeps the stream from Initialize (a named file is first copied whole into memory) and passes
    /// it to ArchiveValueReader on each Load or Fill; both throw until Initialize has run.
    /// </summary>
    [TypeGuid("{fc219efa-ad09-425e-9f61-dd7d291245d0}")]
    public class BinaryArchiveReader : IArchiveReader3
    {
        Stream _stream;

        public BinaryArchiveReader()
        {
            ThrowIfTypeIsMissing = true;
        }

        public bool ThrowIfTypeIsMissing { get; set; }

        public void Initialize(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            _stream = stream;
        }

        public void Initialize(string stFileName)
        {
            using (var file = File.OpenRead(stFileName))
            {
                var memory = new MemoryStream();
                file.CopyTo(memory);
                memory.Position = 0;
                Initialize(memory);
            }
        }

        IArchivable Read(IArchivable target, ISharedDataStorage sharedDataStorage, IArchiveReporter reporter)
        {
            if (_stream == null)
                throw new InvalidOperationException("The archive reader has not been initialized.");
            return new ArchiveValueReader(_stream, sharedDataStorage, ThrowIfTypeIsMissing, reporter).ReadRoot(target);
        }

        public IArchivable Load()
        {
            return Read(null, null, null);
        }

        public IArchivable Load(ISharedDataStorage sharedDataStorage)
        {
            return Read(null, sharedDataStorage, null);
        }

        public IArchivable Load(IArchiveReporter reporter)
        {
            return Read(null, null, reporter);
        }

        public IArchivable Load(ISharedDataStorage sharedDataStorage, IArchiveReporter reporter)
        {
            return Read(null, sharedDataStorage, reporter);
        }

        public void Fill(IArchivable obj)
        {
            Fill(obj, null);
        }

        public void Fill(IArchivable obj, ISharedDataStorage sharedDataStorage)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");
            Read(obj, sharedDataStorage, null);
        }
    }
}
