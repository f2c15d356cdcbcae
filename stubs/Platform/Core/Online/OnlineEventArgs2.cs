// Stand-in for the platform's online event arguments with a cause (what happened) and data.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineEventArgs2 : OnlineEventArgs
    {
        public OnlineEventArgs2(Guid guidObject, OnlineEventCause cause, object data)
            : base(guidObject)
        {
            Cause = cause;
            Data = data;
        }

        public OnlineEventCause Cause { get; private set; }

        public object Data { get; private set; }
    }
}
