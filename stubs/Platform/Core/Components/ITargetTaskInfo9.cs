// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Controls.Collections;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface ITargetTaskInfo9 : ITargetTaskInfo8
    {
        bool MultiCore { get; }
    }
}
