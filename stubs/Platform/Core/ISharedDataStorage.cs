// Stand-in for the platform (declared from what its callers use).
using System.IO;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public interface ISharedDataStorage
    {
        void Save(Stream stringTableStream, Stream schemaTableStream);

        void Load(ChunkedMemoryStream stringTableStream, ChunkedMemoryStream schemaTableStream);
    }
}
