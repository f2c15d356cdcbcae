// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface ITargetDirectoryDefinition
    {
        int Id { get; }

        string DefaultValue { get; }

        bool PromptUser { get; }

        ILocalizedString Description { get; set; }

        ILocalizedString Name { get; set; }
    }
}
