// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface ICompileContext11 : ICompileContext10
    {
        object GetSignatureById(object parentSignatureId);

        IBreakpoint FindBreakpointByCodePosition(ushort area, uint areaOffset, bool arg2, out ICompiledPOU crashedPOU);

        ICompiledPOU GetCompiledPOUById(object id);

        IEnumerable<ISignature> GetAllSignaturesFlatEx();

        IScope CreateGlobalIScope();

        IDirectVariable FindDirectVariable(IAbsoluteAddressInfo arg0);
    }
}
