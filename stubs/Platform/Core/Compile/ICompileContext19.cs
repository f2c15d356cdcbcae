// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Compile
{
    public interface ICompileContext19 : ICompileContext18
    {
        bool bFastOnlineChange { get; }
    }
}
