// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPopupInsertionPosition
    {
        PELTELOR.ElreVia.PackageManagement.ILocalizedString PopupName { get; }

        System.Guid CommandGuid { get; }

        PELTELOR.ElreVia.PackageManagement.Where Where { get; }
    }
}
