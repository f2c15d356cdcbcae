// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualEditor;

namespace PELTELOR.ElreVia.Core.Views
{
    public interface IVisualEditor3 : IVisualEditor2
    {
    }
}
