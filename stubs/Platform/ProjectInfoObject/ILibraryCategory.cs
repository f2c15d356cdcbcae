// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectInfoObject
{
    public interface ILibraryCategory
    {
        PELTELOR.ElreVia.ProjectInfoObject.IVersion Version { get; }

        string DefaultName { get; }

        System.Guid ParentCategoryId { get; }

        System.Guid Id { get; }

        string GetLocalizedName(System.Globalization.CultureInfo cultureInfo, bool arg1);
    }
}
