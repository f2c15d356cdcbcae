// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ControlsContrib.Controls
{
    public interface IStatus
    {
        object Disabled { get; }

        object Enabled { get; }

        object Disable { get; }

        object Enable { get; }
    }
}
