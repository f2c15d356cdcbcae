/*
 * Extends the slave model with master-side settings: a first and last address, a default subnet
 * mask and gateway for slaves, and three watchdog values. LoadData takes a whole master
 * configuration from MasterData in one call and copies it field by field into the properties.
 * SaveData hands the model itself to MasterData.UpdateMasterConfig, so saving reads the current
 * IMasterConfig members. CheckReload always answers true.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO {
    internal class MasterModel : SlaveModel, IMasterConfig {

        /// <summary>
        /// Four-byte arrays like the inherited address fields; each setter stores the array
        /// reference it is given.
        /// </summary>
        private byte[] byFirstIPAddress;
        private byte[] byLastIPAddress;
        private byte[] byDefaultSlaveSubnetMask;
        private byte[] byDefaultSlaveGateway;

        private UInt16 _watchdogInterval;
        private bool _watchdogEnabled;
        private bool _watchdogActive;

        public byte[] FirstIPAddress {
            get { return byFirstIPAddress; }
            set {
                byFirstIPAddress = value;
                NotifyPropertyChanged(string.Empty);
            }
        }

        public byte[] LastIPAddress {
            get { return byLastIPAddress; }
            set {
                byLastIPAddress = value;
                NotifyPropertyChanged(string.Empty);
            }
        }

        public byte[] DefaultSlaveSubnetMask {
            get { return byDefaultSlaveSubnetMask; }
            set {
                byDefaultSlaveSubnetMask = value;
                NotifyPropertyChanged(string.Empty);
            }
        }

        public byte[] DefaultSlaveGateway {
            get { return byDefaultSlaveGateway; }
            set {
                byDefaultSlaveGateway = value;
                NotifyPropertyChanged(string.Empty);
            }
        }

        public UInt16 WatchdogInterval {
            get { return _watchdogInterval; }
            set {
                _watchdogInterval = value;
                NotifyPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Unlike the neighbouring setters, this one raises no change notification. In LoadData it
        /// is assigned between WatchdogActive and WatchdogInterval, and the notification from
        /// WatchdogInterval follows it.
        /// </summary>
        public bool WatchdogEnabled {
            get { return _watchdogEnabled; }
            set { _watchdogEnabled = value; }
        }

        public bool WatchdogActive {
            get { return _watchdogActive; }
            set { _watchdogActive = value; NotifyPropertyChanged(string.Empty); }
        }

        #region Overrides

        public override bool CheckReload(object sender, ParameterChangedEventArgs e) {
            // The connector editor does not contain objects with properties, that 
            // are part of master configuration. Therefore always reload data, when
            // values are changed.
            return true;
        }

        public override void LoadData(IConnector con) {
            MasterConfig config = MasterData.LoadMasterConfig(con);

            // Mac, inherited from SlaveModel, is not assigned here, and base.LoadData is not
            // called, so only the configuration fields below are refreshed.
            IPAddress = config.IPAddress;
            SubnetMask = config.SubnetMask;
            DefaultGateway = config.DefaultGateway;
            StationName = config.StationName;

            FirstIPAddress = config.FirstIPAddress;
            LastIPAddress = config.LastIPAddress;
            DefaultSlaveSubnetMask = config.DefaultSlaveSubnetMask;
            DefaultSlaveGateway = config.DefaultSlaveGateway;

            WatchdogActive = config.WatchdogActive;
            WatchdogEnabled = config.WatchdogEnabled;
            WatchdogInterval = config.WatchdogInterval;
        }

        public override void SaveData(IConnector con) {
            // Passes this model itself, so UpdateMasterConfig reads the property values as they
            // stand at save time.
            MasterData.UpdateMasterConfig(con, this);
        }

        #endregion

    }
}
