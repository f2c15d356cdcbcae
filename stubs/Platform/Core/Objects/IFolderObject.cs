// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IFolderObject : PELTELOR.ElreVia.Core.Objects.IObject
    {
        System.Guid StructuredViewGuid { get; set; }
    }
}
