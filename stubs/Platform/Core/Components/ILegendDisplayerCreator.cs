// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface ILegendDisplayerCreator
    {
        ushort MaxNumberOfRows { get; set; }

        ushort MaxNumberOfColumns { get; set; }

        Rectangle Position { get; set; }
    }
}
