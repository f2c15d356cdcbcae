using System.Linq;
using CodeBase.DeviceBinding;
using CodeBase.Helper;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace CodeBase.Extensions
{
	/// <summary>Extension methods for device objects</summary>
	public static class DeviceMatchExtension
	{
		/// <summary>If is match with the metaObjectStub</summary>
		/// <param name="deviceMatch">Self</param>
		/// <param name="mos">MetaObject to match</param>
		/// <returns>True if is a match else false</returns>
		public static bool IsMatch(this IDeviceMatch deviceMatch, IMetaObjectStub mos)
		{
			if (mos != null && typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
			{
				// Only device object types are checked; other objects never match.
				var deviceProperty = mos.Properties.OfType<IDeviceProperty>().FirstOrDefault();
				return deviceMatch.IsMatch(deviceProperty.DeviceIdentification);
			}

			return false;
		}

		/// <summary>If is match with the metaObject</summary>
		/// <param name="deviceMatch">Self</param>
		/// <param name="meta">MetaObject to match</param>
		/// <returns>True if is a match else false</returns>
		public static bool IsMatch(this IDeviceMatch deviceMatch, IMetaObject meta)
		{
			return meta != null && deviceMatch.IsMatch(DeviceBindHelper.GetDeviceObject(meta));
		}

		/// <summary>If is match with the deviceObject</summary>
		/// <param name="deviceMatch">Self</param>
		/// <param name="deviceObject">DeviceObject to match</param>
		/// <returns>True if is a match else false</returns>
		public static bool IsMatch(this IDeviceMatch deviceMatch, IDeviceObject deviceObject)
		{
			return deviceObject != null && deviceMatch.IsMatch(deviceObject.DeviceIdentification);
		}

		/// <summary>Find specific ConnectorItem in a deviceObject</summary>
		/// <param name="deviceMatch">Self</param>
		/// <param name="metaObject">DeviceMetaObject to find ConnectorItem</param>
		/// <returns>ConnectorItem or Null</returns>
		public static IConnector FindConnector(this IDeviceMatch deviceMatch, IMetaObject metaObject)
		{
			// An explicit connector object is only accepted if the match supports IDeviceMatch2
			// and validates it; otherwise null.
			if (metaObject.Object is IExplicitConnector explicitConnector)
			{
				if (deviceMatch is IDeviceMatch2 deviceMatch2 && deviceMatch2.IsValidConnector(explicitConnector))
				{
					return explicitConnector;
				}

				return null;
			}

			// For a device object, an explicit connector found among its connectors is rejected,
			// so explicit connectors are only returned through the path above.
			IConnector connector = deviceMatch.FindConnector(metaObject.Cast<IDeviceObject>().Connectors);

			if (connector == null || connector.IsExplicit)
			{
				return null;
			}

			return connector;
		}
	}
}
