using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using Xunit;

namespace Tests.P025
{
    /// <summary>The rules of the scan's data.</summary>
    public class ScanTests
    {
        [Fact]
        public void TheScansParametersAreReadBackIntoTheSlavesIdentification()
        {
            var factory = new DevicePNIOScanFactory();
            DeviceScanAdditionalParameters name = factory.CreateStationNameParam(), ip = factory.CreateIPParam(), mac = factory.CreateMacParam();
            name.stValue = "io-1";
            ip.stValue = "192.168.0.10";
            mac.stValue = "00:01:02:03:04:05";
            var ident = new SlaveIdentification();
            ScanData.InitSlaveData(ident, new List<DeviceScanAdditionalParameters> { name, ip, mac });
            Assert.Equal("io-1", ident.StationName);
            Assert.Equal(new byte[] { 192, 168, 0, 10 }, ident.IPAddress);
            Assert.Equal(new byte[] { 0, 1, 2, 3, 4, 5 }, ident.Mac);
        }

        [Theory]
        [InlineData("io-device 1", "io_device_1")]
        [InlineData("12 Axis-A", "_12_Axis_A")]
        [InlineData("station-", "station")]
        public void AStationNameBecomesAnIecIdentifier(string stName, string stIdentifier)
        {
            Assert.Equal(stIdentifier, PNScanInfo.BuildIecIdentifier(stName));
        }
    }
}
