// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IArchiveWriter4 : IArchiveWriter3
    {
        bool ForceNonGenericCollectionSerialization { get; set; }
    }
}
