// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IRequiredLib4 : PELTELOR.ElreVia.Core.Objects.IRequiredLib3
    {
        System.Collections.Generic.IList<PELTELOR.ElreVia.DeviceObject.IFbInstance> FbInstances { get; }

        object Identifier { get; }

        object Vendor { get; }

        object Version { get; }

        object LibName { get; }

        object PlaceHolderLib { get; }
    }
}
