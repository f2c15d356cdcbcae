// Stand-in for the platform's graphics areas of the visualization manager (source positions
// of its messages), with the value its callers read.
namespace PELTELOR.ElreVia.VisualObject
{
    public enum VisuManagerGraphics : ushort
    {
        VisuManagerGeneralFlags
    }
}
