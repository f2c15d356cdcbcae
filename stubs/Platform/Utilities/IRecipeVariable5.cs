// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Utilities
{
    public interface IRecipeVariable5 : IRecipeVariable4
    {
    }
}
