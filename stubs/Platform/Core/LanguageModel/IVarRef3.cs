// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVarRef3 : PELTELOR.ElreVia.Core.LanguageModel.IVarRef2
    {
        object InstancePathExpression { get; }

        object ApplicationGuid { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IAddressInfo AddressInfo { get; }

        bool GetFlag(object nORMAL_LOCATION);
    }
}
