// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface ITargetTaskInfo9 : PELTELOR.ElreVia.Controls.Collections.ITargetTaskInfo8
    {
        bool MultiCore { get; }
    }
}
