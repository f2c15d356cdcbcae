// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.Controls
{
    public interface IRoutedConnectionCollection : ICFCConnectionPathTable
    {
    }
}
