// Stand-in for the platform's service group of forcing.
namespace PELTELOR.ElreVia.Core.Online
{
    public enum OnlineCommandGroup : ushort
    {
        Force = 29
    }
}
