// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class VariableRemovedEventArgs : System.EventArgs
    {
        public VariableRemovedEventArgs(PELTELOR.ElreVia.Core.Objects.GenericObject2 arg0, PELTELOR.ElreVia.RecipeManObject.IRecipeVariable varRemoved, int iIndex)
        {
        }
        public int RemovedVarIndex { get; set; }
    }
}
