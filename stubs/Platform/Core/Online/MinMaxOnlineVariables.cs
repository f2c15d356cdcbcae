// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class MinMaxOnlineVariables
    {
        public PELTELOR.ElreVia.Core.Online.MinMaxOnlineVariable MaxOnlineVar { get; set; }

        public PELTELOR.ElreVia.Core.Online.MinMaxOnlineVariable MinOnlineVar { get; set; }

        public void SuspendMonitoring()
        {
            throw new System.NotImplementedException();
        }

        public void ResumeMonitoring()
        {
            throw new System.NotImplementedException();
        }
    }
}
