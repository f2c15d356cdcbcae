// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public class ScanResultParser
    {
        public ScanResultParser(IServiceReader reader)
        {
        }
        public List<IScanConnector> ReadData(out ushort usError)
        {
            throw new NotImplementedException();
        }
    }
}
