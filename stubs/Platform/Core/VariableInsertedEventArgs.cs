// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class VariableInsertedEventArgs : System.EventArgs
    {
        public VariableInsertedEventArgs(PELTELOR.ElreVia.Core.Objects.GenericObject2 arg0, PELTELOR.ElreVia.RecipeManObject.IRecipeVariable varInserted, int iInsertionIndex)
        {
        }
        public PELTELOR.ElreVia.RecipeManObject.IRecipeVariable InsertedVariable { get; set; }

        public int InsertionIndex { get; set; }
    }
}
