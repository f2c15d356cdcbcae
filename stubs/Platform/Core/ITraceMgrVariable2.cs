// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ITraceMgrVariable2 : PELTELOR.ElreVia.Core.Online.ITraceMgrVariable
    {
        PELTELOR.ElreVia.VisualElem.INamedStyleColor MaxStyleColor { get; set; }

        PELTELOR.ElreVia.VisualElem.INamedStyleColor MinStyleColor { get; set; }

        PELTELOR.ElreVia.VisualElem.INamedStyleColor GraphStyleColor { get; set; }

        int GraphColor { get; }
    }
}
