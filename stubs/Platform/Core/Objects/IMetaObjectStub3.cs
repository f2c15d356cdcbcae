// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IMetaObjectStub3 : IMetaObjectStub2
    {
        /// <summary>How often the object has been stored since the project was opened.</summary>
        int ModificationCounter { get; }
    }
}
