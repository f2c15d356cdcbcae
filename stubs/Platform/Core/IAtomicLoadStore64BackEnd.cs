// Stand-in for the platform (declared from what its callers use).
using System.IO;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IAtomicLoadStore64BackEnd
    {
        IRegister CodeLoadAbsoluteAtomic64(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, int nScale, ref bool bAtomicHandled);

        bool CodeStoreAbsoluteAtomic64(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, int nScale, IRegister RegSrc);
    }
}
