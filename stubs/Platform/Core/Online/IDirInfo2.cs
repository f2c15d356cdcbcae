// Stand-in for the platform's IDirInfo interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IDirInfo2 : IDirInfo
    {
    }
}
