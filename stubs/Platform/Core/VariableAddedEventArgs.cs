// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RecipeManObject;

namespace PELTELOR.ElreVia.Core
{
    public class VariableAddedEventArgs : EventArgs
    {
        public VariableAddedEventArgs(GenericObject2 arg0, IRecipeVariable varAdded)
        {
        }
        public IRecipeVariable AddedVar { get; set; }
    }
}
