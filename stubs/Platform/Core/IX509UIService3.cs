// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IX509UIService3 : IX509UIService2
    {
        string ServeUserConfigurationDialog(string stExistingUserName, string[] stGroups, string stCaption, bool bIsAddingNewUser, bool bUserCanChangeFlags, ref bool bUserCanChangePwd, ref bool bUserMustChangePwd, out string stPassword, out string stSelectedGroup, out int nDaysValid);
    }
}
