// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IRiscBackEnd4 : PELTELOR.ElreVia.Core.IRiscBackEnd3
    {
        bool GetProperty(PELTELOR.ElreVia.Core.CodegeneratorProperties destIsSecondOperand);
    }
}
