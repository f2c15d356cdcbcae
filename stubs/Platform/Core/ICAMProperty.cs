// Stand-in for the platform's CAM library: how a cam is compiled.
namespace PELTELOR.ElreVia.Core
{
    public interface ICAMProperty
    {
        CAMCompileType CompileType { get; }
    }
}
