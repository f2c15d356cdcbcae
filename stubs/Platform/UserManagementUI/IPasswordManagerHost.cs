// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.UserManagementUI
{
    public interface IPasswordManagerHost
    {
        Form Dialog { get; }

        IPasswordTextBox PasswordTextBox { get; }

        IUserNameTextBox UserNameTextBox { get; }

        string Subject { get; }

        Control PasswordManagerButton { get; }
    }
}
