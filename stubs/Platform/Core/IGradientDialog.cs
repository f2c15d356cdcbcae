// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Core
{
    public interface IGradientDialog
    {
        GradientView Gradient { get; }

        void Initialize(GradientView gradientView);
    }
}
