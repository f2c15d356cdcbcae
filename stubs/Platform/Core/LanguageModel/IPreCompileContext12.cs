// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IPreCompileContext12 : IPreCompileContext11
    {
        object LibraryTable { get; }

        IEnumerable<IIdentifierInfo> GetIdentifierInfoFast(object objectGuid, string symbol);

        IEnumerable<ISignature> GetAllSignaturesFlat();
    }
}
