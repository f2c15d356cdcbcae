// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IBackgroundSettings2 : IBackgroundSettings
    {
        PELTELOR.ElreVia.PropertyView.GradientView BackgroundGradient { get; set; }

        bool UseBackgroundGradient { get; set; }

        object NamedBackgroundColor { get; set; }
    }
}
