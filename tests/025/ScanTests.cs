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
    /// <summary>The slave scan against the controller's network stand-in, and the rules of its data.</summary>
    public class ScanTests : IDisposable
    {
        public void Dispose()
        {
            FieldbusScanService.Network.Clear();
        }

        static IScanConnector Station(string stName, byte[] identData)
        {
            var station = new ScanConnector(81);
            station.Tags[DeviceScanner.TagStationName] = System.Text.Encoding.ASCII.GetBytes(stName);
            station.Tags[DeviceScanner.TagMac] = new byte[] { 0, 1, 2, 3, 4, 5 };
            station.Tags[DeviceScanner.TagIPAddress] = new byte[] { 192, 168, 0, 10 };
            station.Tags[DeviceScanner.TagVendorId] = new byte[] { 0x12, 0x34 };
            station.Tags[DeviceScanner.TagDeviceId] = new byte[] { 0x00, 0x01 };
            if (identData != null)
                station.Tags[DeviceScanner.TagIdentData] = identData;
            return station;
        }

        [Fact]
        public void AScanReadsEachStationOnTheControllersNetworkWithItsModules()
        {
            // Real identification data: block header, one API with slot 1 (module 0x10) holding subslot 1 (submodule 0x11).
            byte[] identData = { 0x00, 0x13, 0x00, 0x18, 1, 1, 0, 1, 0, 0, 0, 0, 0, 1, 0, 1, 0, 0, 0, 0x10, 0, 1, 0, 1, 0, 0, 0, 0x11 };
            FieldbusScanService.Network.Add(Station("io-1", identData));
            FieldbusScanService.Network.Add(Station("io-2", null));

            List<PNScanInfo> stations = new DeviceScanner().Scan(GenericDeviceObject.FromDescriptionText(
                "<DeviceDescription><Device><DeviceIdentification><Type>80</Type><Id>C</Id><Version>1</Version></DeviceIdentification></Device></DeviceDescription>", System.IO.Path.GetTempPath()));

            Assert.Equal(new[] { "io-1", "io-2" }, stations.Select(s => s.StationName).ToArray());
            PNScanInfo first = stations[0];
            Assert.Equal(new byte[] { 192, 168, 0, 10 }, first.IPAddress);
            Assert.Equal(new byte[4], first.SubnetMask);
            Assert.Equal("0x1234_0x0001", DevicePNIOScanFactory.CreateDeviceID(first.iVendorId, first.iProductID));
            var slot = first.IdentData.APIs.Single().slots.Single();
            Assert.Equal(0x10u, slot.moduleIdentNr);
            Assert.Equal(0x11u, slot.subslots.Single().submoduleIdentNr);
            Assert.Null(stations[1].IdentData);
            Assert.Throws<OnlineManagerException>(() => new DeviceScanner().Scan(null));
        }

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
