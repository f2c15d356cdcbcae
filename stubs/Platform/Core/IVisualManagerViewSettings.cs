// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualManagerViewSettings
    {
        int PaintBufferSize { get; }
        string StartVisu { get; set; }
    }
}
