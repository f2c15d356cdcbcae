// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.RecipeManObject
{
    public interface IRecipeManagerStorageSettings
    {
        string ColumnList { get; }

        string TokenSeparator { get; }

        PELTELOR.ElreVia.Core.RecipeManagerStorageType StorageType { get; }

        string FilePath { get; }

        string FileExtension { get; }
    }
}
