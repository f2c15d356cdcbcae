// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IRecipeDefinitionEditor
    {
        void AssignRecipeValues(object id, System.Collections.Generic.Dictionary<int, string> id2valueAlreadyRead);
    }
}
