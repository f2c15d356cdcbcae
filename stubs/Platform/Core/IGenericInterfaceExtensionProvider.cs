// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IGenericInterfaceExtensionProvider
    {
        System.Xml.XmlDocument CallFunction(string arg0, System.Xml.XmlDocument xmldoc);

        bool IsFunctionAvailable(string arg0);

        void DetachFromEvent(string stEvent, PELTELOR.ElreVia.Core.GenericEventDelegate callback);

        void AttachToEvent(string stEvent, PELTELOR.ElreVia.Core.GenericEventDelegate callback);

        void RaiseEvent(string stEvent, System.Xml.XmlDocument eventData);
    }
}
