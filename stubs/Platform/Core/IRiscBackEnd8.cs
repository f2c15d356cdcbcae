// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IRiscBackEnd8 : IRiscBackEnd7
    {
        bool FPUSupport { get; }

        void CodeNops(int arg0);
    }
}
