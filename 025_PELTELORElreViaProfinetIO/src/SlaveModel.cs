using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO {
    /// <summary>
    /// Adds the device MAC address. Loading and saving go through SlaveData instead of reading
    /// parameter 2 directly.
    /// </summary>
    internal class SlaveModel : IdentificationModel, ISlaveIdentification {

        private byte[] mac;

        public byte[] Mac {
            get { return mac; }
            set {
                mac = value;
                NotifyPropertyChanged(string.Empty);
            }
        }

        #region Overrides

        /// <summary>
        /// Check, whether changes to a parameter set require a reload of this data model.
        /// </summary>
        /// <param name="sender">the parameter set sender.</param>
        /// <param name="e">the changed event args.</param>
        /// <returns>Returns <c>true</c>, iff this view model has to be reloaded.</returns>
        public override bool CheckReload(object sender, ParameterChangedEventArgs e) {
            long id = e.Parameter.Id;
            // Reload is limited to changes of the slave parameter set.
            return id == Parameters.SlaveParameters.Id;
        }

        public override void LoadData(IConnector con) {
            SlaveIdentification identification = SlaveData.LoadSlaveIdentification(con);
            if (identification == null) {
                return;
            }

            // Each assignment notifies on its own, so listeners are called five times per load.
            IPAddress = identification.IPAddress;
            SubnetMask = identification.SubnetMask;
            DefaultGateway = identification.DefaultGateway;
            StationName = identification.StationName;
            Mac = identification.Mac;
        }

        public override void SaveData(IConnector con) {
            // The model passes itself, so SlaveData reads the current property values.
            SlaveData.UpdateSlaveIdentification(con, this);
        }

        #endregion
    }
}
