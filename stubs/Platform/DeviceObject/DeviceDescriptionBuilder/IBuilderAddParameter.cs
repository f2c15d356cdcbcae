// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderAddParameter
    {
        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderParameterSection AddParameterSection(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef csosStructSR);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderParameter AddParameter(int sERCOS_CSOS_CONFIGPARAM, string cAN_RANGETYPE_NODEID, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef paraNameRef3, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderValueType paraTypeRef);
    }
}
