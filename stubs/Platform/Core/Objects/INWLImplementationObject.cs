// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface INWLImplementationObject
    {
        PELTELOR.ElreVia.NWLObject.INetwork[] NetworkList { get; }

        PELTELOR.ElreVia.Core.Objects.IObject OwnerObject { get; }

        PELTELOR.ElreVia.NWLObject.INetwork GetNetwork(int i);
    }
}
