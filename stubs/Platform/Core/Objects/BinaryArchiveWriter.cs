// Stand-in for the platform's binary archive writer (see ArchiveValueWriter for the format).
using System;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
    [TypeGuid("{09f6e846-4a4c-42b7-a18a-fc6b591081d8}")]
    public class BinaryArchiveWriter : IArchiveWriter4
    {
        Stream _stream;

        public bool ForceNonGenericCollectionSerialization { get; set; }

        public void Initialize(Stream stream, Encoding encoding)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            _stream = stream;
        }

        /// <summary>Writes to a new file of that name (replacing one that exists).</summary>
        public void Initialize(string stFileName, Encoding encoding)
        {
            Initialize(new FileStream(stFileName, FileMode.Create, FileAccess.Write), encoding);
            _bOwnsStream = true;
        }

        bool _bOwnsStream;

        /// <summary>The one option is whether optional data is written; every value is written here.</summary>
        public void SetOptions(bool bOption)
        {
        }

        public void Save(IArchivable obj)
        {
            Save(obj, (ISharedDataStorage)null);
        }

        public void Save(IArchivable obj, ISharedDataStorage sharedDataStorage)
        {
            Save(obj, sharedDataStorage, (Profile)null);
        }

        void Save(IArchivable obj, ISharedDataStorage sharedDataStorage, Profile profile)
        {
            if (_stream == null)
                throw new InvalidOperationException("The archive writer has not been initialized.");
            new ArchiveValueWriter(_stream, sharedDataStorage) { Profile = profile }.WriteRoot(obj);
            if (_bOwnsStream)
            {
                _stream.Close();
                _stream = null;
            }
        }

        /// <summary>Every object is written in the running version's format; an object of a plug-in that the profile does not take is refused.</summary>
        public void Save(IArchivable2 obj, Profile profile, IArchiveReporter reporter)
        {
            Save(obj, null, profile);
        }

        public void Save(IArchivable2 obj, ISharedDataStorage sharedDataStorage, Profile profile, IArchiveReporter reporter)
        {
            Save(obj, sharedDataStorage, profile);
        }
    }
}
