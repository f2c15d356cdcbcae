// Stand-in for the platform (declared from what its callers use).
using System.IO;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilder2 : IBuilder
    {
        void BuildDeviceDescription(Stream stream);

        IBuilderDevice2 CreateDevice2(bool bHide, IBuilderDeviceIdentification idendification, IBuilderDeviceInfo deviceInfo);

        IBuilderDeviceInfo CreateDeviceInfo(IBuilderStringRef deviceNameRef, IBuilderStringRef deviceDescrRef, IBuilderStringRef vendorRef, string empty, IBuilderFileRef deviceImage, IBuilderFileRef iconRef);

        IBuilderDeviceIdentification CreateDeviceIdentification(int type, string id, string revNumber);

        void SetFilesNamespace(string prefix);

        void SetTypesNamespace(string prefix);

        void SetStringsNamespace(string prefix);

        IBuilderDevice2 CreateDevice2(IBuilderDeviceIdentification deviceIdentification, IBuilderDeviceInfo deviceInfo);

        IBuilderModuleDevice AddModuleDevice(string nameModDev, IBuilderDeviceInfo subDevInfo);

        IBuilderBitfieldType AddBitfieldType(string name, string baseType);

        IBuilderDevice CreateDevice(IBuilderDeviceIdentification deviceIdentification, IBuilderDeviceInfo deviceInfo);

        IBuilderModuleDevice2 AddModuleDevice2(string stModuleId, IBuilderDeviceInfo deviceInfo);

        void AddRangeType(string name, string arg1, string arg2, string arg3, string arg4);

        bool ContainsTypeName(string tSlaveParameter);

        string GetNewUniqueTypeName(string stEnumType);
    }
}
