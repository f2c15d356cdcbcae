// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IGradientDialog
    {
        PELTELOR.ElreVia.Controls.Controls.GradientView Gradient { get; }

        void Initialize(PELTELOR.ElreVia.Controls.Controls.GradientView gradientView);
    }
}
