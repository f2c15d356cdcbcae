// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.UserManagementUI
{
    public interface IPasswordTextBox
    {
        string Text { get; set; }
    }
}
