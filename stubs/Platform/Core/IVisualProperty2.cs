// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualProperty2 : IVisualProperty
    {
        Size Size { get; }

        VisualVisuSizeMode VisuSizeMode { get; }
    }
}
