// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RecipeManObject;

namespace PELTELOR.ElreVia.Core
{
    public class VariableInsertedEventArgs : EventArgs
    {
        public VariableInsertedEventArgs(GenericObject2 arg0, IRecipeVariable varInserted, int iInsertionIndex)
        {
        }
        public IRecipeVariable InsertedVariable { get; set; }

        public int InsertionIndex { get; set; }
    }
}
