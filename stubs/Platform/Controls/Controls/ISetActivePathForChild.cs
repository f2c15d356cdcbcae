// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface ISetActivePathForChild
    {
        string GetStringValue(ITargetSettings ts);
    }
}
