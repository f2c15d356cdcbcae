using System;
using CodeBase;
using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace Hadron.Bindings
{
  class CpuEventsRoutingMatch: IDeviceMatch
  {
    static readonly Version MinimumVersion = new Version("1.0.0.165");
    static readonly ConnectorBindAttribute ConnectorBind = new ConnectorBindAttribute("Pelrito.HX3040");

    public bool IsMatch(IDeviceIdentification deviceIdentification)
    {
      if (!DeviceHelper.IsMatch(deviceIdentification, "074B HX3040", ""))
      {
        return false;
      }

      Version version;

      // A version string that will not parse rejects the device instead of throwing.
      if (!Version.TryParse(deviceIdentification.Version, out version))
      {
        return false;
      }

      if (version < MinimumVersion)
      {
        return false;
      }

      return true;
    }

    public IConnector FindConnector(IConnectorCollection connectorCollection)
    {
      return ConnectorBind.FindConnector(connectorCollection);
    }
  }
}
