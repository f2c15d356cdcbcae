// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPopup
    {
        PELTELOR.ElreVia.PackageManagement.IPopupInsertionPosition InsertionPosition { get; set; }

        PELTELOR.ElreVia.PackageManagement.ILocalizedString Name { get; set; }
    }
}
