// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public class MonH
    {
        public static int GetByteSize(IAbsoluteAddressInfo aai, bool bByteSupport)
        {
            throw new NotImplementedException();
        }
        public static IList<byte> CreateMonitoring2ReadByteCode(IOnlineDevice20 arg0, IAddressInfo ai, out uint uiByteSize, out string stErrorMsg)
        {
            throw new NotImplementedException();
        }

        public static VarRefState TranslateMonitoringError(object code)
        {
            throw new NotImplementedException();
        }

        public static IMonitoringServiceReader CreateMonitoringServiceReader(object onlineDevice, object expressions)
        {
            throw new NotImplementedException();
        }

        public static IMonitoringServiceWriter CreateMonitoringServiceWriter(object onlineDevice)
        {
            throw new NotImplementedException();
        }

        public static ByteOrder TargetByteOrderToByteOrder(TargetByteOrder byteOrderTarget)
        {
            throw new NotImplementedException();
        }

        public static bool UseCmpMonitor2(IOnlineDevice device)
        {
            throw new NotImplementedException();
        }

        public static MonH.TargetProps DetermineTargetProps(IOnlineDevice device)
        {
            throw new NotImplementedException();
        }
        public class TargetProps
        {
            public bool bByteSupport { get; set; }

            public TargetByteOrder targetByteOrder { get; set; }
        }
    }
}
