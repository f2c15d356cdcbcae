using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// Checks the IP suite and station name of one device of a controller's configuration (the
    /// controller or one of its slaves): an IP address is set and no other device of the
    /// configuration has it, a gateway that is set lies in the device's subnet, and a station name
    /// that is set is a valid host name that no other device of the configuration has.
    /// </summary>
    internal class IPSuiteValidator
    {
        private readonly Guid guid;
        private readonly PNIOConfig config;

        internal IPSuiteValidator(Guid guid, IPNIODevice config)
        {
            this.guid = guid;
            this.config = config as PNIOConfig;
        }

        internal List<ValidationResult> Validate(IPNIODeviceIdentificationBase identModel)
        {
            List<ValidationResult> results = new List<ValidationResult>();
            Validate(identModel, results);
            return results;
        }

        internal void Validate(object slaveCom, List<ValidationResult> validationResults)
        {
            IPNIODeviceIdentificationBase ident = slaveCom as IPNIODeviceIdentificationBase;
            if (ident == null)
                return;
            List<IPNIODeviceIdentificationBase> others = new List<IPNIODeviceIdentificationBase>();
            if (config != null)
            {
                if (config.guid != guid && config.masterConfig != null)
                    others.Add(config.masterConfig);
                if (config.slaveDevices != null)
                    others.AddRange(config.slaveDevices.Where(s => s.guid != guid && s.slaveCom != null).Select(s => (IPNIODeviceIdentificationBase)s.slaveCom));
            }

            if (!IPTool.CheckValid(ident.IPAddress))
                Add(validationResults, ValidationPos.VP_PNDEVICE_IP, Strings.Error_No_IPAddress);
            else if (others.Any(o => o.IPAddress != null && o.IPAddress.SequenceEqual(ident.IPAddress)))
                Add(validationResults, ValidationPos.VP_PNDEVICE_IP, Strings.IPAddressInUse);

            if (IPTool.CheckValid(ident.DefaultGateway) && ident.IPAddress != null && ident.SubnetMask != null
                && Enumerable.Range(0, 4).Any(i => (ident.DefaultGateway[i] & ident.SubnetMask[i]) != (ident.IPAddress[i] & ident.SubnetMask[i])))
                Add(validationResults, ValidationPos.VP_PNDEVICE_GW, Strings.ErrorGatewayNotMatch);

            if (!string.IsNullOrEmpty(ident.StationName)
                && (!IdentificationModel.CheckStationName(ident.StationName) || others.Any(o => string.Equals(o.StationName, ident.StationName, StringComparison.OrdinalIgnoreCase))))
                Add(validationResults, ValidationPos.VP_PNDEVICE_NAME, Strings.ErrorStationName);
        }

        private void Add(List<ValidationResult> results, ValidationPos position, string message)
        {
            results.Add(new ValidationResult { message = message, position = (long)position, objectGuid = guid });
        }
    }
}
