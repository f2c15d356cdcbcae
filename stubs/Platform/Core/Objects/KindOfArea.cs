// Stand-in for the platform: the kind of a memory area (PELTELOR.ElreVia.Core.Objects.KindOfArea).
namespace PELTELOR.ElreVia.Core.Objects
{
    public enum KindOfArea
    {
        NotSpecified = 0
    }
}
