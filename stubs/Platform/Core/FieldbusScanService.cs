// Stand-in for the controller's fieldbus scan service: the system instance for ICustomScanService.
// It connects to the online device of the controller that the fieldbus master sits in (the topmost
// device above it, as the online manager reaches it through its gateway), runs the scan service of
// the fieldbus's service group there and reads each device of the answer (a complex tag a device:
// its connector type in tag 0, then the tags of its answer) into a scanned connector.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    [SystemInterface("PELTELOR.ElreVia.Core.ICustomScanService")]
    public class FieldbusScanService : ICustomScanService
    {
        /// <summary>The scan command of a fieldbus's service group.</summary>
        public const int CMD_SCAN = 1;

        IOnlineDevice _device;

        /// <summary>Connects to the controller of the master; false when it has none or it cannot be reached.</summary>
        public bool Connect(IDeviceObject master)
        {
            Disconnect();
            if (master == null || master.MetaObject == null)
                return false;
            IMetaObjectStub host = SystemInstances.ObjectMgr.GetMetaObjectStub(master.MetaObject.ProjectHandle, master.MetaObject.ObjectGuid);
            while (host.ParentObjectGuid != Guid.Empty)
                host = SystemInstances.ObjectMgr.GetMetaObjectStub(host.ProjectHandle, host.ParentObjectGuid);
            try
            {
                IOnlineDevice device = SystemInstances.OnlineMgr.GetOnlineDevice(host.ObjectGuid);
                _device = device;
                if (device is IOnlineDevice3)
                    ((IOnlineDevice3)device).SharedConnect(this);
                else if (!device.IsConnected)
                    device.Connect();
                return device.IsConnected;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public IServiceReader OpenScanService(int nServiceGroup)
        {
            return _device.ExecuteService(_device.CreateService(nServiceGroup, CMD_SCAN));
        }

        public List<IScanConnector> ParseScanResult(IServiceReader svcReader)
        {
            ushort usError;
            return new ScanResultParser(svcReader).ReadData(out usError);
        }

        public void Disconnect()
        {
            if (_device is IOnlineDevice3)
                ((IOnlineDevice3)_device).SharedDisconnect(this);
            else if (_device != null && _device.IsConnected)
                _device.Disconnect();
            _device = null;
        }

        public void Dispose()
        {
            Disconnect();
        }
    }
}
