// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IRecipeDefinitionOnlineAccess : System.IDisposable
    {
        void WriteRecipe(string arg0, int arg1, bool arg2);

        void ReadToRecipe(string stRecipeName, int iTimeoutMs, IRecipeDefinitionEditor optEditor);
    }
}
