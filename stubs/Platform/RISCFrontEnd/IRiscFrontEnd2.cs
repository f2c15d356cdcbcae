// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.RISCFrontEnd
{
    public interface IRiscFrontEnd2 : PELTELOR.ElreVia.Core.IRiscFrontEnd
    {
    }
}
