// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IIntegratedVisuOnlineManager
    {
        void WriteVariable(IOnlineVarRef refToggle);
    }
}
