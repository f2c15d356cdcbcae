// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IUserInformation
    {
        string UserName { get; }

        System.Guid UserId { get; }
    }
}
