// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IRecipeVariableList3 : PELTELOR.ElreVia.Core.Objects.IRecipeVariableList2
    {
    }
}
