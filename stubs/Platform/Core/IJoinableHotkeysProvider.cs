// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IJoinableHotkeysProvider
    {
        void Join(IAvailableHotkeysProvider visuAvail);
    }
}
