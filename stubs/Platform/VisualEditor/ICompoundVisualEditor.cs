// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualEditor
{
    public interface ICompoundVisualEditor
    {
        PELTELOR.ElreVia.Core.IVisualEditor VisualEditor { get; }
    }
}
