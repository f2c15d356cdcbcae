// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Refactoring
{
    public interface IPreCompileContext4 : PELTELOR.ElreVia.InterfaceObject.IPreCompileContext3
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.LanguageModel.IIdentifierInfo> FindSubelements(System.Guid empty, object arg1, PELTELOR.ElreVia.Core.LanguageModel.FindSubelementsFlags keepImplicits, ref bool bRetain);

        void CalculateVariableSizes(System.Collections.Generic.List<PELTELOR.ElreVia.Core.LanguageModel.ISignature> linearSigns, System.Collections.Generic.List<PELTELOR.ElreVia.Core.LanguageModel.IVariable> linearVars, ref System.Collections.Generic.List<int> lstSizes);
    }
}
