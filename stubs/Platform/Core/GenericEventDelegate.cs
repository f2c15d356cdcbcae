// Stand-in for the platform (declared from what its callers use): a handler of a generic event,
// called with the event's name and data by the generic interface extension provider.
using System.Xml;

namespace PELTELOR.ElreVia.Core
{
    public delegate void GenericEventDelegate(string stEvent, XmlDocument eventData);
}
