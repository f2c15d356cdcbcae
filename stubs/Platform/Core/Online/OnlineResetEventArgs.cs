// Stand-in for the platform's online event arguments of an application reset: how it was reset.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineResetEventArgs : OnlineEventArgs
    {
        public OnlineResetEventArgs(Guid guidObject, ResetOption option)
            : base(guidObject)
        {
            Option = option;
        }

        public ResetOption Option { get; private set; }
    }
}
