// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IRiscBackEnd9 : IRiscBackEnd8
    {
        void FinishCall(bool bExternal, object oFinishPrepareCall);

        object PrepareCall(bool bExternal);
    }
}
