// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderDeviceInfo : PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderAddCustomType
    {
        void AddFileRef(string fILEKEY_COMMON_SAFETY_CRC, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFileRef sddSD_CRCRef);

        void AddCategory(int arg0);

        void AddCustomType(System.Xml.XmlElement im);
    }
}
