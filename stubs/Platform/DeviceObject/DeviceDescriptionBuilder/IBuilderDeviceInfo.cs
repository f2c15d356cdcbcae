// Stand-in for the platform (declared from what its callers use).
using System.Xml;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderDeviceInfo : IBuilderAddCustomType
    {
        void AddFileRef(string fILEKEY_COMMON_SAFETY_CRC, IBuilderFileRef sddSD_CRCRef);

        void AddCategory(int arg0);

        void AddCustomType(XmlElement im);
    }
}
