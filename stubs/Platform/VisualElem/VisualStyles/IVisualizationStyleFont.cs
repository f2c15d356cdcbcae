// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem.VisualStyles
{
    public interface IVisualizationStyleFont
    {
        System.Drawing.FontStyle Style { get; }

        int Size { get; }

        string Name { get; }
    }
}
