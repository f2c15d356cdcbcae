// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilder
    {
        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderValueType CreateValueType(string sTRUCTAVAILABLEPARAMS);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef AddStringRef(string lANG_EN, string stId, string stName);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderEnumType AddEnumType(string enumName, string baseType);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFileRef AddFileRef(string arg0, string arg1, string stFileIdDevImage, string stFile);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStructType AddStructType(string tIsochroneMode);
    }
}
