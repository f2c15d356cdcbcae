// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Components
{
    public interface ICFCItem4 : ICFCItem3
    {
        bool HasExecutionOrder { get; }
    }
}
