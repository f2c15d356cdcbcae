// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCImplementationObject
    {
        object IDVOID { get; }

        IRoot Root { get; }

        ISFCAttributeDescription GetAttributeDescription(object attributeId);

        ISFCAttribute FindItem(object idParent);

        ISFCElement GetElement(ISFCAttribute attribute);
    }
}
