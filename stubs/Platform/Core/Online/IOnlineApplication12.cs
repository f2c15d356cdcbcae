// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication12 : IOnlineApplication11
    {
        bool FlowControlEnabled { get; }

        event EventHandler FlowControlEnabledChanged;
    }
}
