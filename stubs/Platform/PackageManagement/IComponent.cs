// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IComponent
    {
        PELTELOR.ElreVia.PackageManagement.IComponent[] ChildComponents { get; set; }

        object[] Items { get; set; }

        PELTELOR.ElreVia.PackageManagement.IDependency[] Dependencies { get; }

        PELTELOR.ElreVia.PackageManagement.ILocalizedString Name { get; set; }

        int Id { get; }

        PELTELOR.ElreVia.PackageManagement.IComponent[] RequiredComponents { get; set; }

        bool SelectedByDefault { get; }

        PELTELOR.ElreVia.PackageManagement.ILocalizedString Description { get; }

        bool Selectable { get; }
    }
}
