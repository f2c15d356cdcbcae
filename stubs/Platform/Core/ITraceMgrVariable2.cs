// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core
{
    public interface ITraceMgrVariable2 : PELTELOR.ElreVia.Core.Online.ITraceMgrVariable
    {
        INamedStyleColor MaxStyleColor { get; set; }

        INamedStyleColor MinStyleColor { get; set; }

        INamedStyleColor GraphStyleColor { get; set; }
    }
}
