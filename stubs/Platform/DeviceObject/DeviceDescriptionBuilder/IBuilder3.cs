// Stand-in for the platform (declared from what its callers use).
using System.IO;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilder3 : IBuilder2
    {
        IBuilderStringRef AddStringRef(string stLanguage, string stIdentifier, string stValue);

        IBuilderValueType CreateValueType(string pREFIX_STD_BYTE);

        IBuilderEnumType AddEnumType(string arg0, string arg1);

        IBuilderStructType AddStructType(string cAN_STRUCT_SDO);

        void BuildDeviceDescription(Stream stream);

        IBuilderFileRef AddFileRef(string stLanguage, string stFileRefType, string stIdentifier, string stFileName);

        IBuilderDevice2 CreateDevice2(bool bHide, IBuilderDeviceIdentification iDent, IBuilderDeviceInfo iInfo);

        IBuilderDeviceInfo CreateDeviceInfo(IBuilderStringRef name, IBuilderStringRef description, IBuilderStringRef vendor, string stOrderNumber, IBuilderFileRef image, IBuilderFileRef icon, IBuilderStringRef defaultInstanceName);

        IBuilderDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion);

        void SetFilesNamespace(string pREFIX_LOCAL);

        void SetTypesNamespace(string pREFIX_LOCAL_TYPES);

        void SetStringsNamespace(string pREFIX_LOCAL);
    }
}
