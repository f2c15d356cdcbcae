// Stand-in for the platform's commands of the application service group that have names.
namespace PELTELOR.ElreVia.Core
{
    public enum ApplicationServices : ushort
    {
        Start = 16,
        Stop = 17
    }
}
