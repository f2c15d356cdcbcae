// Stand-in for the platform's CAM library: how a cam is compiled (its points, or its slave values sampled equidistantly, alone or with the master values).
namespace PELTELOR.ElreVia.Core
{
    public enum CAMCompileType
    {
        XYVA,
        V5,
        V4
    }
}
