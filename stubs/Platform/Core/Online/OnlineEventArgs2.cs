// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineEventArgs2 : PELTELOR.ElreVia.Core.Online.OnlineEventArgs
    {
        public OnlineEventArgs2(System.Guid applicationGuid, object allForcesReleased, string stFileName)
        {
        }
        public object Data { get; set; }

        public PELTELOR.ElreVia.Core.Online.OnlineEventCause Cause { get; set; }
    }
}
