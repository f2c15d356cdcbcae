// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IWalker
    {
        void FillVariableComponents(object item, IType baseType, IAPreCompileContext iapcc, bool bDynamic, ISignature signTopLevel, ISelector selector);
    }
}
