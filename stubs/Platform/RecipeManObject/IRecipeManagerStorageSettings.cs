// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.RecipeManObject
{
    public interface IRecipeManagerStorageSettings
    {
        string ColumnList { get; }

        string TokenSeparator { get; }

        RecipeManagerStorageType StorageType { get; }

        string FilePath { get; }

        string FileExtension { get; }
    }
}
