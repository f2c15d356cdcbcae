// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.NWLObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface INWLImplementationObject
    {
        INetwork[] NetworkList { get; }

        IObject OwnerObject { get; }

        INetwork GetNetwork(int i);
    }
}
