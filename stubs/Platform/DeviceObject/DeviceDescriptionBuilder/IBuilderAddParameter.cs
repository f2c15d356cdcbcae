// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderAddParameter
    {
        IBuilderParameterSection AddParameterSection(IBuilderStringRef csosStructSR);

        IBuilderParameter AddParameter(int id, string typeName, IBuilderStringRef nameRef, IBuilderValueType paraTypeRef);
    }
}
