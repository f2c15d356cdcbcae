/*
 * Checks the master IP address of a DNP3 client configuration, but only when the parent server is
 * not in Port connection mode. The parent Dnp3ServerBinding is loaded from the project on every
 * call. When the address is invalid, the message, severity and save properties are filled before
 * false is returned.
 */
namespace Dnp3.Server.Bindings.Verifiers
{
    using System;
    using System.Globalization;
    using System.Linq;
    using CodeBase.DeviceBinding;
    using CodeBase.Helper;
    using CodeBase.Mappings;
    using PELTELOR.ElreVia.Core.Messages;

    /// <summary>
    /// Verifies the IP address of the client.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ClientIPVerifierAttribute : Attribute, IDeviceVerifier
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ClientIPVerifierAttribute"/> class.
        /// </summary>
        /// <param name="positionId">The position identifier.</param>
        public ClientIPVerifierAttribute(long positionId)
        {
            this.PositionId = positionId;
        }

        /// <inheritdoc/>
        public long PositionId { get; private set; }

        /// <inheritdoc/>
        public short? Offset { get; private set; }

        /// <inheritdoc/>
        public string FullMessage { get; private set; }

        /// <inheritdoc/>
        public string ShortMessage { get; private set; }

        /// <inheritdoc/>
        public Severity Severity { get; private set; }

        /// <inheritdoc/>
        public bool IsDeniedSave { get; private set; }

        /// <inheritdoc/>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            // The binding's MetaObject supplies the project handle and parent guid used to find
            // the server device.
            ClientConnectedSettingsBinding config = deviceBinding as ClientConnectedSettingsBinding;
            DeviceAdapter adpter = new DeviceAdapter();
            adpter.AddDeviceBindType(typeof(Dnp3ServerBinding));
            var device = adpter.LoadDevices(config.MetaObject.ProjectHandle, config.MetaObject.ParentObjectGuid, false).Cast<Dnp3ServerBinding>().FirstOrDefault();
            // In Port mode the IP is not checked; this is the same case in which the client
            // reports its own ListenPort. If no server device is found, the IP check still runs.
            if ((device != null) && (device.ConnectionMode == Dnp3ConnectionMode.Port))
            {
                return true;
            }

            var ip = NetworkHelper.GetIPAddress(ParameterHelper.ToIPAddress(config.IPAddressMaster));
            if (!NetworkHelper.IsValidIPAddress(ip))
            {
                string message = string.Format(CultureInfo.InvariantCulture, CodeBase.Strings.EthernetHelper_InvalidIp_FullMessage, ip.ToString());
                this.FullMessage = message;
                this.ShortMessage = message;
                this.Severity = Severity.Error;
                // The error is reported but saving is still allowed. Messages are written only on
                // this path, so they are set whenever false is returned.
                this.IsDeniedSave = false;
                return false;
            }
            return true;
        }
    }
}
