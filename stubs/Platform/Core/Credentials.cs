// Stand-in for the platform's credentials: what a login handler hands back when a device asks for them.
namespace PELTELOR.ElreVia.Core
{
    public abstract class Credentials
    {
    }
}
