// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICompiledCode3 : PELTELOR.ElreVia.Core.Components.ICompiledCode2
    {
        void ClearListEntries();
    }
}
