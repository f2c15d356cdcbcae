// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IInsertionPosition : PELTELOR.ElreVia.PackageManagement.IPopupInsertionPosition
    {
        object PopupName { get; }

        System.Guid CommandGuid { get; }

        object Where { get; }
    }
}
