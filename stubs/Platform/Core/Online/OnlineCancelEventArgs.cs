// Stand-in for the platform's online event arguments of an action that a handler may cancel by an exception.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineCancelEventArgs : OnlineEventArgs
    {
        public OnlineCancelEventArgs(Guid guidObject)
            : base(guidObject)
        {
        }

        public Guid ObjectGuid
        {
            get { return GuidObject; }
        }

        /// <summary>The exception that cancels the action, or null.</summary>
        public Exception Exception { get; set; }

        public void Cancel(Exception ex)
        {
            Exception = ex;
        }
    }
}
