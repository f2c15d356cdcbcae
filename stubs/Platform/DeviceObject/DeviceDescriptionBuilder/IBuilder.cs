// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilder
    {
        IBuilderValueType CreateValueType(string typeName);

        IBuilderStringRef AddStringRef(string language, string stId, string stName);

        IBuilderEnumType AddEnumType(string enumName, string baseType);

        IBuilderFileRef AddFileRef(string arg0, string arg1, string stFileIdDevImage, string stFile);

        IBuilderStructType AddStructType(string tIsochroneMode);

        void BuildDeviceDescription(System.IO.Stream stream);
    }
}
