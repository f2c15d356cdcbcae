// Stand-in for the platform: asks whether an installed library may be overwritten.
namespace PELTELOR.ElreVia.Core.Objects
{
    public delegate bool QueryOverwriteDelegate();
}
