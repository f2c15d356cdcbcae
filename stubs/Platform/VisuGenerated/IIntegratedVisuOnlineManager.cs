// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IIntegratedVisuOnlineManager
    {
        void WriteVariable(PELTELOR.ElreVia.Core.Online.IOnlineVarRef refToggle);
    }
}
