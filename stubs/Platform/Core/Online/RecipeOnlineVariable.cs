// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class RecipeOnlineVariable
    {
        public RecipeOnlineVariable(PELTELOR.ElreVia.RecipeManObject.IRecipeVariable3 var3, PELTELOR.ElreVia.Core.IRecipeDefinitionOnlineAccess arg1)
        {
        }
        public PELTELOR.ElreVia.Core.Online.MinMaxOnlineVariables MinMaxVariables { get; set; }

        public PELTELOR.ElreVia.Core.Online.IOnlineVarRef OnlineVarRef { get; set; }

        public PELTELOR.ElreVia.RecipeManObject.IRecipeVariable3 RecipeVariable { get; set; }

        public void Dispose()
        {
            throw new System.NotImplementedException();
        }

        public void SuspendMonitoring()
        {
            throw new System.NotImplementedException();
        }

        public void ResumeMonitoring()
        {
            throw new System.NotImplementedException();
        }
    }
}
