// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.RecipeManObject;

namespace PELTELOR.ElreVia.Core.Online
{
    public class RecipeOnlineVariable : IRecipeOnlineVariable
    {
        public RecipeOnlineVariable(IRecipeVariable3 var3, IRecipeDefinitionOnlineAccess arg1)
        {
        }
        public MinMaxOnlineVariables MinMaxVariables { get; set; }

        public IOnlineVarRef OnlineVarRef { get; set; }

        public IRecipeVariable3 RecipeVariable { get; set; }

        public void Dispose()
        {
            throw new NotImplementedException();
        }

        public void SuspendMonitoring()
        {
            throw new NotImplementedException();
        }

        public void ResumeMonitoring()
        {
            throw new NotImplementedException();
        }
    }
}
