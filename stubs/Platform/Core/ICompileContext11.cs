// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface ICompileContext11 : ICompileContext10
    {

        IEnumerable<ISignature> GetAllSignaturesFlatEx();

        IDirectVariable FindDirectVariable(IAbsoluteAddressInfo addressInfo);
    }
}
