// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IDiffItem2 : IDiffItem
    {
    }
}
