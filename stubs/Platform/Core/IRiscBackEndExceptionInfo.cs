// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IRiscBackEndExceptionInfo
    {
        void CodeCall(IRegister regAddress, bool bExternal, bool bForceExceptionInfo);
    }
}
