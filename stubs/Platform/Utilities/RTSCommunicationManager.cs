// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Utilities
{
    public class RTSCommunicationManager
    {
        public RTSCommunicationManager(IOnlineDevice5 onlineDevice)
        {
        }
        public IList<LicenseItem> ReadLicensePerDongle(object dongleItem, out bool doContinue)
        {
            throw new NotImplementedException();
        }

        public IList<object> ReadListOfDongles(out bool doContinue)
        {
            throw new NotImplementedException();
        }

        public string CreateContextFile(object dongle, HashSet<uint> firmCodes, out bool cont)
        {
            throw new NotImplementedException();
        }

        public void ActivateUpdatedContextFile(string information, object dongle, out bool cont)
        {
            throw new NotImplementedException();
        }
    }
}
