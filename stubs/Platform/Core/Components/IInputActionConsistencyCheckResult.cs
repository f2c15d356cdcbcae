// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IInputActionConsistencyCheckResult
    {
        Severity Severity { get; }
    }
}
