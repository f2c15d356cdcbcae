// Stand-in for the platform's IGateway interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IGateway2 : IGateway
    {
    }
}
