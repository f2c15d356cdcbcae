// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IInputHelperAccessRightsDialog2 : PELTELOR.ElreVia.Core.Components.IInputHelperAccessRightsDialog
    {
        bool UserMgmtExistsToUse(System.Guid gdObject);
    }
}
