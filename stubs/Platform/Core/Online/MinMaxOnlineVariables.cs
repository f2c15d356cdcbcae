// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class MinMaxOnlineVariables
    {
        public MinMaxOnlineVariable MaxOnlineVar { get; set; }

        public MinMaxOnlineVariable MinOnlineVar { get; set; }

        public void SuspendMonitoring()
        {
            throw new NotImplementedException();
        }

        public void ResumeMonitoring()
        {
            throw new NotImplementedException();
        }
    }
}
