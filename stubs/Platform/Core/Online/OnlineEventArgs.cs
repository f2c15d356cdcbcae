// Stand-in for the platform's event arguments of the online events: the object (device or application) the event is about.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineEventArgs : EventArgs
    {
        public OnlineEventArgs()
        {
        }

        public OnlineEventArgs(Guid guidObject)
        {
            GuidObject = guidObject;
        }

        public Guid GuidObject { get; set; }
    }
}
