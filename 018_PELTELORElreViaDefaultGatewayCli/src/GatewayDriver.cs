// A driver of the gateway's native client library: its handle, guid,
// name and parameters as the library enumerates them; it builds the native parameter list of a
// connection from the gateway's parameters.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	public class GatewayDriver : IGatewayDriver
	{
		private class ParamDescription : IGatewayParamDescription
		{
			internal ParamDescription(long lId, string stName, uint dwType, object defaultValue)
			{
				Id = lId;
				Name = stName;
				Type = dwType;
				DefaultValue = defaultValue;
			}

			public string Name { get; private set; }
			public long Id { get; private set; }
			internal uint Type { get; private set; }
			internal object DefaultValue { get; private set; }
		}

		private readonly List<ParamDescription> _params = new List<ParamDescription>();

		internal GatewayDriver(uint hDriver, GUID guid, string stName, PARAMDEFLIST paramDefs, int nMinPingInterval)
		{
			Id = hDriver;
			DriverGuid = guid.ToGuid();
			Name = stName;
			MinPingInterval = nMinPingInterval;
			for (int i = 0; i < paramDefs.nNumParams; i++)
			{
				PARAMDEF def = paramDefs[i];
				_params.Add(new ParamDescription(def.dwParamId, def.Name, def.dwType, def.DefaultValue));
			}
		}

		internal uint Id { get; private set; }

		public Guid DriverGuid { get; private set; }

		public string Name { get; private set; }

		public int MinPingInterval { get; private set; }

		/// <summary>The seconds to wait for a connection to the gateway.</summary>
		internal int ConnectionTimeoutSeconds
		{
			get { return 40; }
		}

		/// <summary>The online manager's parameters with each parameter's default value.</summary>
		public IGatewayParams CreateParams()
		{
			IGatewayParams parameters = APEnvironment.OnlineMgr.CreateGatewayParams();
			foreach (ParamDescription param in _params)
			{
				parameters[(long)param.Id] = param.DefaultValue;
			}
			return parameters;
		}

		public IGatewayParamDescription[] GetParameterDescriptions()
		{
			return _params.ToArray();
		}

		public IDeviceAddress CreateDeviceAddress()
		{
			return new DeviceAddress(string.Empty);
		}

		public IDeviceAddress CreateDeviceAddress(object stSystemAddress)
		{
			return new DeviceAddress(stSystemAddress == null ? string.Empty : stSystemAddress.ToString());
		}

		/// <summary>
		/// The native list of the parameters the driver knows, with the gateway's values (the
		/// default where the gateway has none); the values are freed with the list.
		/// </summary>
		internal void BuildParamsList(IGatewayParams driverParams, ref PARAMLIST paramlist)
		{
			paramlist.nNumParams = _params.Count;
			paramlist.paramsList = new PARAMETER[Math.Max(1, _params.Count)];
			for (int i = 0; i < _params.Count; i++)
			{
				ParamDescription param = _params[i];
				object value = driverParams == null ? null : driverParams[(long)param.Id];
				if (value == null)
				{
					value = param.DefaultValue;
				}
				PARAMETER parameter = new PARAMETER();
				parameter.dwParamId = (uint)(long)param.Id;
				parameter.dwType = param.Type;
				if (param.Type == PARAMDEF.TYPE_STRING)
				{
					parameter.pValue = Marshal.StringToHGlobalUni(Convert.ToString(value));
				}
				else
				{
					parameter.pValue = Marshal.AllocHGlobal(4);
					Marshal.WriteInt32(parameter.pValue, (int)Convert.ToUInt32(value));
				}
				paramlist.paramsList[i] = parameter;
			}
		}
	}
}
