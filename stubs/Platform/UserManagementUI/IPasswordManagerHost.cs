// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.UserManagementUI
{
    public interface IPasswordManagerHost
    {
        System.Windows.Forms.IWin32Window Dialog { get; }

        PELTELOR.ElreVia.UserManagementUI.IPasswordTextBox PasswordTextBox { get; }

        PELTELOR.ElreVia.UserManagementUI.IUserNameTextBox UserNameTextBox { get; }

        object Subject { get; }

        System.Windows.Forms.Control PasswordManagerButton { get; }
    }
}
