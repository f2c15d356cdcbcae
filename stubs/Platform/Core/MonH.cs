// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class MonH
    {
        public static int GetByteSize(PELTELOR.ElreVia.Core.LanguageModel.IAbsoluteAddressInfo aai, bool bByteSupport)
        {
            throw new System.NotImplementedException();
        }
        public static System.Collections.Generic.IList<byte> CreateMonitoring2ReadByteCode(PELTELOR.ElreVia.Core.Online.IOnlineDevice20 arg0, PELTELOR.ElreVia.Core.LanguageModel.IAddressInfo ai, out uint uiByteSize, out string stErrorMsg)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.Core.Online.VarRefState TranslateMonitoringError(object code)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.Core.Online.IMonitoringServiceReader CreateMonitoringServiceReader(object onlineDevice, object expressions)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.Utilities.IMonitoringServiceWriter CreateMonitoringServiceWriter(object onlineDevice)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.Core.LanguageModel.ByteOrder TargetByteOrderToByteOrder(PELTELOR.ElreVia.Core.Online.TargetByteOrder byteOrderTarget)
        {
            throw new System.NotImplementedException();
        }

        public static bool UseCmpMonitor2(PELTELOR.ElreVia.Core.Online.IOnlineDevice device)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.Core.MonH.TargetProps DetermineTargetProps(PELTELOR.ElreVia.Core.Online.IOnlineDevice device)
        {
            throw new System.NotImplementedException();
        }
        public class TargetProps
        {
            public bool bByteSupport { get; set; }

            public PELTELOR.ElreVia.Core.Online.TargetByteOrder targetByteOrder { get; set; }
        }
    }
}
