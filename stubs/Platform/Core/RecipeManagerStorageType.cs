// Stand-in for the platform: where the recipe manager keeps recipes in the controller (the
// target setting "StorageType": 0 text files, 1 binary files).
namespace PELTELOR.ElreVia.Core
{
    public enum RecipeManagerStorageType
    {
        InText,
        InBinary
    }
}
