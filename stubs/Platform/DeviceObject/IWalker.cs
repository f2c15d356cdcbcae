// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IWalker
    {
        void FillVariableComponents(object item, PELTELOR.ElreVia.Core.LanguageModel.IType baseType, PELTELOR.ElreVia.Utilities.IAPreCompileContext iapcc, bool bDynamic, PELTELOR.ElreVia.Core.LanguageModel.ISignature signTopLevel, PELTELOR.ElreVia.DeviceObject.ISelector selector);
    }
}
