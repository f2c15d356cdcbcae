// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IGradientControl
    {
        void Initialize(GradientView gradient);
    }
}
