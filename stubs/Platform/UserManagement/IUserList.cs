// Stand-in for the platform's user management: the users of a project, found by their id.
namespace PELTELOR.ElreVia.UserManagement
{
    public interface IUserList
    {
        IUser this[System.Guid userId] { get; }
    }
}
