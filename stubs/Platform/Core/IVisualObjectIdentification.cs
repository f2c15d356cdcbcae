// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualObjectIdentification
    {
        string LibraryDisplayName { get; set; }

        System.Guid ObjectGuid { get; set; }

        void Clear();
    }
}
