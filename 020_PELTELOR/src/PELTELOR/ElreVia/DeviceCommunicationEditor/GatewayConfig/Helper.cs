using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	/// <summary>
	/// What the gateway configuration's form, nodes, renderer and commands share: the columns of
	/// its tree, the open form and its controller, and the lookups of the interfaces the form
	/// offers (by type or by name) and of their settings (by configuration string or name).
	/// </summary>
	internal static class Helper
	{
		internal const int COLUMN_INTERFACE = 0;
		internal const int COLUMN_SETTING = 1;

		/// <summary>The open configuration form; null while none is open.</summary>
		internal static GatewayConfigFormEx GatewayConfigForm { get; set; }

		internal static GatewayController GatewayController { get; set; }

		private static IGatewayConfigInterface FindInterface(GatewayConfigInterfaceType interfaceType)
		{
			IGatewayConfigInterface iface = null;
			if (GatewayConfigForm != null && GatewayConfigForm.Interfaces != null)
				GatewayConfigForm.Interfaces.TryGetValue(interfaceType, out iface);
			return iface;
		}

		/// <summary>The text that describes an interface: its readable name (empty when the form offers none of that type).</summary>
		internal static string GetInterfaceDocumentation(GatewayConfigInterfaceType interfaceType)
		{
			IGatewayConfigInterface iface = FindInterface(interfaceType);
			return iface == null ? string.Empty : iface.HumanReadableName;
		}

		/// <summary>The interface whose readable name is the text; null when there is none.</summary>
		internal static IGatewayConfigInterface FindInterfaceBySettingName(string stName)
		{
			if (GatewayConfigForm == null || GatewayConfigForm.Interfaces == null)
				return null;
			foreach (IGatewayConfigInterface iface in GatewayConfigForm.Interfaces.Values)
			{
				if (string.Equals(iface.HumanReadableName, stName, StringComparison.Ordinal))
					return iface;
			}
			return null;
		}

		/// <summary>The setting of an interface named by its configuration string or readable name; null when there is none.</summary>
		internal static GatewayDefaultConfigSetting FindConfigBySettingName(GatewayConfigInterfaceType interfaceType, string stName)
		{
			IGatewayConfigInterface iface = FindInterface(interfaceType);
			if (iface == null || iface.InterfaceSettingsAvailable == null)
				return null;
			foreach (GatewayDefaultConfigSetting setting in iface.InterfaceSettingsAvailable)
			{
				if (string.Equals(setting.ConfigString, stName, StringComparison.Ordinal) ||
					string.Equals(setting.HumanReadableName, stName, StringComparison.Ordinal))
					return setting;
			}
			return null;
		}
	}
}
