// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class VariableAddedEventArgs : System.EventArgs
    {
        public VariableAddedEventArgs(PELTELOR.ElreVia.Core.Objects.GenericObject2 arg0, PELTELOR.ElreVia.RecipeManObject.IRecipeVariable varAdded)
        {
        }
        public PELTELOR.ElreVia.RecipeManObject.IRecipeVariable AddedVar { get; set; }
    }
}
