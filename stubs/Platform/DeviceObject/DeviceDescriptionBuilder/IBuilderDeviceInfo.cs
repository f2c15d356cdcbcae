// Stand-in for the platform (declared from what its callers use).
using System.Xml;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderDeviceInfo : IBuilderAddCustomType
    {
        void AddFileRef(string fileKey, IBuilderFileRef fileRef);

        void AddCategory(int arg0);

        void AddCustomType(XmlElement im);
    }
}
