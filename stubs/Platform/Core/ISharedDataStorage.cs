// Stand-in for the platform: the string table that the new binary archives of a project share.
using System.IO;

namespace PELTELOR.ElreVia.Core
{
    public interface ISharedDataStorage
    {
        void Save(Stream stringTableStream, Stream schemaTableStream);

        void Load(Stream stringTableStream, Stream schemaTableStream);
    }
}
