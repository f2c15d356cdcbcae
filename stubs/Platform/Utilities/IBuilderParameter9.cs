// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Utilities
{
    public interface IBuilderParameter9 : IBuilderParameter8
    {
    }
}
