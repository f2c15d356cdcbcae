// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ApplicationObject
{
    public interface IApplicationObject
    {
        System.Guid ApplicationGuid { get; }

        System.Guid ParentApplicationGuid { get; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        System.Guid DeviceGuid { get; }
    }
}
