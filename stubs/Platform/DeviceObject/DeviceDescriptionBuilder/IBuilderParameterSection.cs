// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderParameterSection : IBuilderAddParameter
    {
        IBuilderParameter AddParameter(int structId, string dateType2, IBuilderStringRef paraNameRef, IBuilderValueType paraTypeRef);

        IBuilderParameterSection AddParameterSection(IBuilderStringRef pdoSecEntryInfoNv);
    }
}
