// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface ITraceMgrVariable5 : ITraceMgrVariable4
    {
        byte LineWidth { get; set; }

        EPenStyle LineStyle { get; set; }
    }
}
