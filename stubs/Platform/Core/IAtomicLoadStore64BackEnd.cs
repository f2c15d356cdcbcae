// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IAtomicLoadStore64BackEnd
    {
        bool CodeStoreAbsoluteAtomic64(object arg0, IRegister regPointer, IRegister regIndex, int nOffset, int nScale, object register);

        IRegister CodeLoadAbsoluteAtomic64(object arg0, IRegister regPointer, IRegister regIndex, int nOffset, int nScale, ref bool bAtomic64NotNeededNitLoaded);
    }
}
