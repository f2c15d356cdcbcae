// Stand-in for the platform (declared from what its callers use).
using System.Xml;

namespace PELTELOR.ElreVia.Core
{
    public interface IGenericInterfaceExtensionProvider
    {
        XmlDocument CallFunction(string arg0, XmlDocument xmldoc);

        bool IsFunctionAvailable(string arg0);

        void DetachFromEvent(string stEvent, GenericEventDelegate callback);

        void AttachToEvent(string stEvent, GenericEventDelegate callback);

        void RaiseEvent(string stEvent, XmlDocument eventData);
    }
}
