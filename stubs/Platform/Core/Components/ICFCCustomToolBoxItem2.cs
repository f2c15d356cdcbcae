// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface ICFCCustomToolBoxItem2 : PELTELOR.ElreVia.CFCObject.ICFCCustomToolBoxItem
    {
        string DefaultBoxInstance { get; }
    }
}
