// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualEditor
{
    public interface IVisualEditor2 : PELTELOR.ElreVia.Core.IVisualEditor
    {
    }
}
