// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IArea4 : IArea3
    {

        int MaximalAreaSize { get; }
    }
}
