// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCImplementationObject
    {
        object IDVOID { get; }

        PELTELOR.ElreVia.SFCObject.IRoot Root { get; }

        PELTELOR.ElreVia.Utilities.ISFCAttributeDescription GetAttributeDescription(object attributeId);

        PELTELOR.ElreVia.SFCObject.ISFCAttribute FindItem(object idParent);

        PELTELOR.ElreVia.SFCObject.ISFCElement GetElement(PELTELOR.ElreVia.SFCObject.ISFCAttribute attribute);
    }
}
