// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class UserPasswordCredentials : Credentials
    {
        public string Password { get; set; }

        public string Username { get; set; }
    }
}
