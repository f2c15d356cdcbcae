// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPopup
    {
        IPopupInsertionPosition InsertionPosition { get; set; }

        ILocalizedString Name { get; set; }
    }
}
