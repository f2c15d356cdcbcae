// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElementInputInformation5 : IVisualElementInputInformation4
    {

        string LocalizedName { get; }
    }
}
