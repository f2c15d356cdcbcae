/*
 * Holds one prefix, ending in a dot, for qualifying recipe-management names.
 */
namespace PELTELOR.ElreVia.RecipeManObject
{
    public static class NamespaceConstants
    {
        public const string RecipeManPrefix = "Recipe_Management.";
    }
}
