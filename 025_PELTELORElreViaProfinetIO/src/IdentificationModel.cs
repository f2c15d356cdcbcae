/*
 * Holds a station name and three four-byte network values (address, mask, gateway) for a view, and
 * moves them to and from the struct parameter with id 2 in a connector's host parameter set.
 * LoadData reads that struct into the properties, and each setter raises a change notification.
 * SaveData writes the properties back in IEC array form. CheckStationName is a standalone
 * validator, and CheckReload asks for a reload only when that same parameter 2 changes.
 */
using System;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO {

    internal class IdentificationModel : AbstractViewModel, IPNIODeviceIdentificationBase {

        private string stationName;
        private byte[] ipAddress;
        private byte[] subnetMask;
        private byte[] defaultGateway;

        public string StationName {
            get { return stationName; }
            set {
                stationName = value;
                // Passes an empty name rather than the property's own, so listeners hear about the
                // model as a whole; the other setters do the same.
                NotifyPropertyChanged(string.Empty);
            }
        }

        public byte[] IPAddress {
            get { return ipAddress; }
            set {
                ipAddress = value;
                NotifyPropertyChanged(string.Empty);
            }
        }

        public byte[] SubnetMask {
            get { return subnetMask; }
            set {
                subnetMask = value;
                NotifyPropertyChanged(string.Empty);
            }
        }

        public byte[] DefaultGateway {
            get { return defaultGateway; }
            set {
                defaultGateway = value;
                NotifyPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// check of station name consists only of characters defined for DNS host names.
        /// </summary>
        internal static bool CheckStationName(string stationName) {
            // Null, empty and anything over 63 characters are rejected before the pattern runs;
            // the cap counts the whole string, dots included.
            if (string.IsNullOrEmpty(stationName) || stationName.Length > 63) {
                return false;
            }
            // Dot-separated labels, each starting with a letter or digit and holding letters,
            // digits and hyphens, where a hyphen may not stand just before a dot or at the very
            // end: "io-dev.line2" matches, while "-io", "io-.x" and "io-" do not.
            Regex regex = new Regex(@"^(?:[a-zA-Z0-9](?:[a-zA-Z0-9\-](?!\.)){0,61}[a-zA-Z0-9]?\.)*[a-zA-Z0-9](?:[a-zA-Z0-9\-](?!$)){0,61}[a-zA-Z0-9]?$");
            return regex.IsMatch(stationName);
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
            return id == 2L;
        }

        public override void LoadData(IConnector con) {
            IParameterSet2 ps = con.HostParameterSet as IParameterSet2;
            ParameterSetAdapter adapter = new ParameterSetAdapter(ps);

            StructParameter sys = adapter.ReadStruct(2L);
            // When the struct is absent the method returns early, and the properties keep whatever
            // values they had.
            if (!sys.Exists) {
                return;
            }
            StationName = (string)sys.ReadString("StationName");

            object prop0;
            prop0 = sys.ReadArray<Byte>("IPAddress", 4);
            IPAddress = (byte[])prop0;

            object prop1;
            prop1 = sys.ReadArray<Byte>("SubnetMask", 4);
            SubnetMask = (byte[])prop1;

            object prop2;
            prop2 = sys.ReadArray<Byte>("DefaultGateway", 4);
            DefaultGateway = (byte[])prop2;
        }

        public override void SaveData(IConnector con) {
            IParameterSet2 ps = con.HostParameterSet as IParameterSet2;
            ParameterSetAdapter adapter = new ParameterSetAdapter(ps);

            StructParameter sys = adapter.ReadStruct(2L);
            // SaveData looks up the same struct; when it is absent nothing is written and no error
            // is raised.
            if (!sys.Exists) {
                return;
            }
            sys.Write("StationName", StationName);
            // Each address array goes through FormatUtil.CreateIECArray before writing, the
            // counterpart of the four-element ReadArray calls in LoadData.
            sys.Write("IPAddress", FormatUtil.CreateIECArray(IPAddress));
            sys.Write("SubnetMask", FormatUtil.CreateIECArray(SubnetMask));
            sys.Write("DefaultGateway", FormatUtil.CreateIECArray(DefaultGateway));
        }

        #endregion

    }

}
