// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilder2 : PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder
    {
        void BuildDeviceDescription(System.IO.Stream stream);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef AddStringRef(string lANG_EN, string s2, string odname);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderValueType CreateValueType(string dateType2);

        PELTELOR.ElreVia.Core.Components.IBuilderDevice2 CreateDevice2(bool bHide, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceIdentification idendification, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceInfo deviceInfo);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceInfo CreateDeviceInfo(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef deviceNameRef, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef deviceDescrRef, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef vendorRef, string empty, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFileRef deviceImage, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFileRef iconRef);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFileRef AddFileRef(string lANG_EN, string pREFIX_LOCAL, string fILEID_SAFETYIPARDESCRIPTION_CRC, string bitmapFileName);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceIdentification CreateDeviceIdentification(int lOGICAL_TYPE, string temp, string revNumber);

        void SetFilesNamespace(string pREFIX_LOCAL);

        void SetTypesNamespace(string pREFIX_LOCAL_TYPES);

        void SetStringsNamespace(string pREFIX_LOCAL);

        PELTELOR.ElreVia.Core.Components.IBuilderDevice2 CreateDevice2(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceIdentification deviceIdentification, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceInfo deviceInfo);

        PELTELOR.ElreVia.Core.Components.IBuilderModuleDevice AddModuleDevice(string nameModDev, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceInfo subDevInfo);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStructType AddStructType(string sTRUCTSAFETYCONNECTIONSMP);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderBitfieldType AddBitfieldType(string bITFIELDDWORD, string baseType);

        PELTELOR.ElreVia.Core.Components.IBuilderDevice CreateDevice(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceIdentification deviceIdentification, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceInfo deviceInfo);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderModuleDevice2 AddModuleDevice2(string stModuleId, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceInfo deviceInfo);

        void AddRangeType(string cAN_RANGETYPE_GRANULARITY, string arg1, string arg2, string arg3, string arg4);

        bool ContainsTypeName(string tSlaveParameter);

        string GetNewUniqueTypeName(string stEnumType);
    }
}
