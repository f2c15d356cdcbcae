// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface ISetActivePathForChild
    {
        string GetStringValue(PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings ts);
    }
}
