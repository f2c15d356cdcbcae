// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IPropertyAddressInfoExtended
    {
        int VFTableOffsetSet { get; }

        int VFTableOffsetGet { get; }

        object Size { get; }

        bool InterfaceCall { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IAddressInfo InfoInstance { get; }
    }
}
