// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface ITraceMgrVariable2 : ITraceMgrVariable
    {
        INamedStyleColor MaxStyleColor { get; set; }

        INamedStyleColor MinStyleColor { get; set; }

        INamedStyleColor GraphStyleColor { get; set; }
    }
}
