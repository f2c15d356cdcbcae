// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IPropertyModelProvider : IView
    {
    }
}
