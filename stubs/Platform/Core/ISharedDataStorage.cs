// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ISharedDataStorage
    {
        void Save(System.IO.Stream stringTableStream, System.IO.Stream schemaTableStream);

        void Load(PELTELOR.ElreVia.Utilities.ChunkedMemoryStream stringTableStream, PELTELOR.ElreVia.Utilities.ChunkedMemoryStream schemaTableStream);
    }
}
