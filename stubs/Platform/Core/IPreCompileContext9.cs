// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IPreCompileContext9 : IPreCompileContext8
    {

        IIdentifierInfo[] GetIdentifierInfo(object objectGuid, string searchStr);

        object GetSignature(Guid gdSig);
    }
}
