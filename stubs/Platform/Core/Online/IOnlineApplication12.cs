// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication12 : PELTELOR.ElreVia.Core.Online.IOnlineApplication11
    {
        bool FlowControlEnabled { get; }

        event System.EventHandler FlowControlEnabledChanged;
    }
}
