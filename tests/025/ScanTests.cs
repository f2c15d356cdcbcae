/*
 * Checks the PROFINET IO data rules on plain objects, with no project, engine setup or frame. The
 * tests cover scan parameters read into a slave's identification, and IP suite validation across a
 * controller's configuration. They also cover choosing a free address from a controller's range,
 * and turning station names into IEC identifiers. Each test builds its input inline and compares
 * the outcome with fixed values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using Xunit;

namespace Tests.P025
{
    /// <summary>The rules of the scan's data and of the IP suites of a controller's configuration.</summary>
    public class ScanTests
    {
        [Fact]
        public void TheScansParametersAreReadBackIntoTheSlavesIdentification()
        {
            // The factory makes the three scan parameters; their text values are set as a scan
            // would report them.
            var factory = new DevicePNIOScanFactory();
            DeviceScanAdditionalParameters name = factory.CreateStationNameParam(), ip = factory.CreateIPParam(), mac = factory.CreateMacParam();
            name.stValue = "io-1";
            ip.stValue = "192.168.0.10";
            mac.stValue = "00:01:02:03:04:05";
            var ident = new SlaveIdentification();
            // InitSlaveData parses the texts: the dotted address becomes four bytes, and the
            // colon-separated MAC becomes six.
            ScanData.InitSlaveData(ident, new List<DeviceScanAdditionalParameters> { name, ip, mac });
            Assert.Equal("io-1", ident.StationName);
            Assert.Equal(new byte[] { 192, 168, 0, 10 }, ident.IPAddress);
            Assert.Equal(new byte[] { 0, 1, 2, 3, 4, 5 }, ident.Mac);
        }

        [Fact]
        public void EachDeviceOfAConfigurationNeedsAnIPAddressOfItsOwnAGatewayInItsSubnetAndAValidUniqueName()
        {
            Func<string, byte[], byte[], SlaveConfig> slave = (stName, ip, gateway) => new SlaveConfig
            {
                guid = Guid.NewGuid(),
                slaveCom = new SlaveIdentification { StationName = stName, IPAddress = ip, SubnetMask = new byte[] { 255, 255, 255, 0 }, DefaultGateway = gateway }
            };
            var config = new PNIOConfig
            {
                guid = Guid.NewGuid(),
                masterConfig = new MasterConfig { StationName = "controller", IPAddress = new byte[] { 192, 168, 0, 1 }, SubnetMask = new byte[] { 255, 255, 255, 0 } },
                slaveDevices = new List<SlaveConfig>
                {
                    slave("io-1", new byte[] { 192, 168, 0, 10 }, new byte[] { 192, 168, 0, 1 }),
                    slave("io-1", new byte[] { 192, 168, 0, 1 }, new byte[] { 10, 0, 0, 1 }),
                    slave("io_3", new byte[4], new byte[4])
                }
            };
            // Each validation result carries a position. A device is validated against the whole
            // configuration, and only the positions it reports are compared: 0 the address, 1 the
            // gateway, 2 the name.
            Func<SlaveConfig, long[]> positions = s => new IPSuiteValidator(s.guid, config).Validate(s.slaveCom).Select(r => r.position).ToArray();
            // The second takes the controller's address, sets a gateway of another subnet and the first's name.
            Assert.Equal(new long[] { 0 }, new IPSuiteValidator(config.guid, config).Validate(config.masterConfig).Select(r => r.position).ToArray());
            Assert.Equal(new long[] { 2 }, positions(config.slaveDevices[0]));
            Assert.Equal(new long[] { 0, 1, 2 }, positions(config.slaveDevices[1]));
            // The third slave is flagged at 0 for its all-zero address and at 2 for the name io_3,
            // while its all-zero gateway gives no result.
            Assert.Equal(new long[] { 0, 2 }, positions(config.slaveDevices[2]));
        }

        [Fact]
        public void AnAddedSlaveGetsAFreeAddressOfAControllersRangeThatCrossesAnOctet()
        {
            var master = new MasterConfig { FirstIPAddress = new byte[] { 10, 0, 0, 200 }, LastIPAddress = new byte[] { 10, 0, 1, 100 } };
            var slaves = new List<SlaveConfig> { new SlaveConfig { guid = Guid.NewGuid(), slaveCom = new SlaveIdentification { IPAddress = new byte[] { 10, 0, 0, 200 } } } };
            byte[] ip;
            // ConfigManager is built with null here, and the new GUID stands for a slave that is
            // not in the list.
            Assert.True(new ConfigManager(null).TryGetUnusedIP(master, slaves, Guid.NewGuid(), out ip));
            Assert.Equal(new byte[] { 10, 0, 0, 201 }, ip);
        }

        /// <summary>
        /// As the three cases show, spaces and hyphens become underscores, a leading digit gets an
        /// underscore in front, and a trailing hyphen is dropped rather than turned into an
        /// underscore.
        /// </summary>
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
