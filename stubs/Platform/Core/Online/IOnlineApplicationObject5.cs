// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplicationObject5 : IOnlineApplicationObject4
    {

        IBootApplicationSettings BootApplicationSettings { get; }

        bool TargetSupportsBootApplicationOnDownload { get; }
    }
}
