// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IPropertyAddressInfoExtended
    {
        int VFTableOffsetSet { get; }

        int VFTableOffsetGet { get; }

        object Size { get; }

        bool InterfaceCall { get; }

        IAddressInfo InfoInstance { get; }
    }
}
