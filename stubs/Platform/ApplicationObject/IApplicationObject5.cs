// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ApplicationObject
{
    public interface IApplicationObject5 : PELTELOR.ElreVia.ApplicationObject.IApplicationObject4
    {
        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        System.Guid ApplicationGuid { get; }
    }
}
