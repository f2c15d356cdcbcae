// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IMetaObjectStub3 : PELTELOR.ElreVia.Core.Objects.IMetaObjectStub2
    {
        int ModificationCounter { get; }

        string Name { get; }

        System.Guid ObjectGuid { get; }

        int ProjectHandle { get; }
    }
}
