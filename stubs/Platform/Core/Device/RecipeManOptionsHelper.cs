// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Device
{
    public enum RecipeManOptionsHelper
    {
        StorageType,
        FileExtension,
        FilePath,
        TokenSeparator,
        ColumnList,
        AutoSaveRecipes
    }
}
