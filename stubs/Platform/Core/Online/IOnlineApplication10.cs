// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication10 : IOnlineApplication9
    {
        ApplicationState ApplicationState { get; }

        ICallStackEntry[] CallStack { get; }

        IDataLocation CurrentPosition { get; }

        Guid CodeId { get; }

        Guid DataId { get; }

        IOnlineApplicationInfo ReadApplicationInfo();
    }
}
