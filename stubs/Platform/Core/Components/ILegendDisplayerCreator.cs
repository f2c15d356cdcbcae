// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface ILegendDisplayerCreator
    {
        ushort MaxNumberOfRows { get; set; }

        ushort MaxNumberOfColumns { get; set; }

        System.Drawing.Rectangle Position { get; set; }
    }
}
