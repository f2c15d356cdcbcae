// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface ITargetDirectoryDefinition
    {
        int Id { get; }

        string DefaultValue { get; }

        bool PromptUser { get; }

        PELTELOR.ElreVia.PackageManagement.ILocalizedString Description { get; set; }

        PELTELOR.ElreVia.PackageManagement.ILocalizedString Name { get; set; }
    }
}
