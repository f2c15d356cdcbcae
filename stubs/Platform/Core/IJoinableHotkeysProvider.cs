// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IJoinableHotkeysProvider
    {
        void Join(PELTELOR.ElreVia.VisualObject.IAvailableHotkeysProvider visuAvail);
    }
}
