// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Views
{
    public interface IPreCompileContext7 : IPreCompileContext6
    {
        bool QualifiedAccessOnly { get; }
    }
}
