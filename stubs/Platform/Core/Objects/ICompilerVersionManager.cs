// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ICompilerVersionManager
    {
        bool CompilerVersionGreaterEq(int arg0, int arg1, int arg2, int arg3);

        System.Version CompilerVersionToUse();
    }
}
