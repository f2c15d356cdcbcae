// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualProperty2 : PELTELOR.ElreVia.Core.Objects.IVisualProperty
    {
        System.Drawing.Size Size { get; }

        object VisuSizeMode { get; }
    }
}
