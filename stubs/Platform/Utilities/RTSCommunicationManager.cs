// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class RTSCommunicationManager
    {
        public RTSCommunicationManager(PELTELOR.ElreVia.Core.Online.IOnlineDevice5 onlineDevice)
        {
        }
        public System.Collections.Generic.IList<PELTELOR.ElreVia.CodeMeter.LicenseItem> ReadLicensePerDongle(object dongleItem, out bool doContinue)
        {
            throw new System.NotImplementedException();
        }

        public System.Collections.Generic.IList<object> ReadListOfDongles(out bool doContinue)
        {
            throw new System.NotImplementedException();
        }

        public string CreateContextFile(object dongle, System.Collections.Generic.HashSet<uint> firmCodes, out bool cont)
        {
            throw new System.NotImplementedException();
        }

        public void ActivateUpdatedContextFile(string information, object dongle, out bool cont)
        {
            throw new System.NotImplementedException();
        }
    }
}
