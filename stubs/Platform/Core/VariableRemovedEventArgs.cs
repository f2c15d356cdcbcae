// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RecipeManObject;

namespace PELTELOR.ElreVia.Core
{
    public class VariableRemovedEventArgs : EventArgs
    {
        public VariableRemovedEventArgs(GenericObject2 arg0, IRecipeVariable varRemoved, int iIndex)
        {
        }
        public int RemovedVarIndex { get; set; }
    }
}
