// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderParameterSection : PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderAddParameter
    {
        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderParameter AddParameter(int structId, string dateType2, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef paraNameRef, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderValueType paraTypeRef);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderParameterSection AddParameterSection(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef pdoSecEntryInfoNv);
    }
}
