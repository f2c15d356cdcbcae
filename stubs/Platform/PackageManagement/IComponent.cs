// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IComponent
    {
        IComponent[] ChildComponents { get; set; }

        IItem[] Items { get; set; }

        IDependency[] Dependencies { get; }

        ILocalizedString Name { get; set; }

        int Id { get; }

        IComponent[] RequiredComponents { get; set; }

        bool SelectedByDefault { get; }

        ILocalizedString Description { get; }

        bool Selectable { get; }
    }
}
