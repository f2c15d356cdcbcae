// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ICAMCompileType
    {
        object V4 { get; }

        object V5 { get; }

        object XYVA { get; }
    }
}
