using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
using Xunit;

namespace Tests.P082
{
    public class OnlineManagerTests
    {
        [Fact]
        public void ADeviceBehindTheLocalGatewayIsLoggedInAndOut()
        {
            IOnlineManager3 onlineMgr = (IOnlineManager3)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>();
            IGatewayDriver driver = onlineMgr.GetGatewayDrivers().Single(d => d.DriverGuid == LocalGatewayDriver.DRIVER_GUID);
            onlineMgr.AddGateway("Tests082", driver.DriverGuid, driver.CreateParams());
            SimulatedDevice plc = SimulatedDevice.Find(SimulatedDevice.DEFAULT_ADDRESS);
            int nSessions = plc.SessionCount;

            IOnlineDevice device = onlineMgr.CreateOnlineDevice("Tests082", driver.CreateDeviceAddress(SimulatedDevice.DEFAULT_ADDRESS));
            device.Connect();
            Assert.True(device.IsConnected);
            Assert.Equal(nSessions + 1, plc.SessionCount);
            device.Disconnect();
            Assert.False(device.IsConnected);
            Assert.Equal(nSessions, plc.SessionCount);
        }
    }
}
