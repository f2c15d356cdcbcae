// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.Core
{
    public interface IGradientDialog
    {
        GradientView Gradient { get; }

        void Initialize(GradientView gradientView);
    }
}
