// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICompileContext11 : PELTELOR.ElreVia.Core.LanguageModel.ICompileContext10
    {
        object GetSignatureById(object parentSignatureId);

        PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint FindBreakpointByCodePosition(ushort area, uint areaOffset, bool arg2, out PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU crashedPOU);

        PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU GetCompiledPOUById(object id);

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.LanguageModel.ISignature> GetAllSignaturesFlatEx();

        PELTELOR.ElreVia.Core.LanguageModel.IScope CreateGlobalIScope();

        PELTELOR.ElreVia.Core.LanguageModel.IDirectVariable FindDirectVariable(PELTELOR.ElreVia.Core.LanguageModel.IAbsoluteAddressInfo arg0);
    }
}
