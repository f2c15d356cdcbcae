// Stand-in for the platform: reads back an archivable object that an archive writer stored.
using System.IO;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IArchiveReader
    {
        /// <summary>Whether a value of a type that is not loaded fails the read (else it reads as null).</summary>
        bool ThrowIfTypeIsMissing { get; set; }

        void Initialize(Stream stream);

        void Initialize(string stFileName);

        IArchivable Load();

        /// <summary>Sets the stored values into the given object instead of creating one.</summary>
        void Fill(IArchivable obj);
    }
}
