// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderAddParameter
    {
        IBuilderParameterSection AddParameterSection(IBuilderStringRef csosStructSR);

        IBuilderParameter AddParameter(int sERCOS_CSOS_CONFIGPARAM, string cAN_RANGETYPE_NODEID, IBuilderStringRef paraNameRef3, IBuilderValueType paraTypeRef);
    }
}
