// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.RISCFrontEnd
{
    public interface IRiscFrontEnd3 : IRiscFrontEnd2
    {
    }
}
