// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilder3 : PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder2
    {
        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef AddStringRef(string stLanguage, string stIdentifier, string stValue);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderValueType CreateValueType(string pREFIX_STD_BYTE);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderEnumType AddEnumType(string arg0, string arg1);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStructType AddStructType(string cAN_STRUCT_SDO);

        void BuildDeviceDescription(System.IO.Stream stream);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFileRef AddFileRef(string stLanguage, string stFileRefType, string stIdentifier, string stFileName);

        PELTELOR.ElreVia.Core.Components.IBuilderDevice2 CreateDevice2(bool bHide, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceIdentification iDent, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceInfo iInfo);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceInfo CreateDeviceInfo(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef name, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef description, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef vendor, string stOrderNumber, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFileRef image, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFileRef icon, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef defaultInstanceName);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion);

        void SetFilesNamespace(string pREFIX_LOCAL);

        void SetTypesNamespace(string pREFIX_LOCAL_TYPES);

        void SetStringsNamespace(string pREFIX_LOCAL);
    }
}
