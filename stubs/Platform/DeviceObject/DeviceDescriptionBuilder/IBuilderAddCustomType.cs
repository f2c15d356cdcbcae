// Stand-in for the platform (declared from what its callers and its implementer use).
using System.Xml;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderAddCustomType
    {
        void AddCustomType(XmlElement xmlCustomType);

        void AddCustomType(string stCustomType);
    }
}
