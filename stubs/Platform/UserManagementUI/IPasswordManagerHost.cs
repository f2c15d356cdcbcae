// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.UserManagementUI
{
    public interface IPasswordManagerHost
    {
        IWin32Window Dialog { get; }

        IPasswordTextBox PasswordTextBox { get; }

        IUserNameTextBox UserNameTextBox { get; }

        object Subject { get; }

        Control PasswordManagerButton { get; }
    }
}
