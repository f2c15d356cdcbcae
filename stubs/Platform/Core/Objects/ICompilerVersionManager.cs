// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ICompilerVersionManager
    {
        bool CompilerVersionGreaterEq(int major, int minor, int build, int revision);

        System.Version CompilerVersionToUse();
    }
}
