/*
 * Serves the gateway configuration texts by key from a single ResourceManager made on first use.
 * Each property looks up its key in the culture set in Culture.
 */
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	/// <summary>
	/// The texts of the gateway configuration, from the resource set
	/// "PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.Res".
	/// </summary>
	internal class Res
	{
		private static ResourceManager s_resourceManager;

		internal static ResourceManager ResourceManager
		{
			get
			{
				// Created on the first read and kept for every later lookup.
				if (null == s_resourceManager)
					s_resourceManager = new ResourceManager("PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.Res", typeof(Res).Assembly);
				return s_resourceManager;
			}
		}

		/// <summary>
		/// Null by default, in which case ResourceManager.GetString uses the current UI culture.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		internal static string ErrorGatewayConfig
		{
			// GetString returns null when the key is missing from the resources.
			get { return ResourceManager.GetString("ErrorGatewayConfig", Culture); }
		}

		internal static string ErrorPleaseEnterAValue
		{
			get { return ResourceManager.GetString("ErrorPleaseEnterAValue", Culture); }
		}

		internal static string ErrorValueOutOfRange
		{
			get { return ResourceManager.GetString("ErrorValueOutOfRange", Culture); }
		}

		internal static string ExceptionUnexpected
		{
			get { return ResourceManager.GetString("ExceptionUnexpected", Culture); }
		}

		internal static string ParamInterface
		{
			get { return ResourceManager.GetString("ParamInterface", Culture); }
		}

		internal static string ParamMaxRouters
		{
			get { return ResourceManager.GetString("ParamMaxRouters", Culture); }
		}

		internal static string ParamSetting
		{
			get { return ResourceManager.GetString("ParamSetting", Culture); }
		}

		internal static string PleaseUseAsciiOnly
		{
			get { return ResourceManager.GetString("PleaseUseAsciiOnly", Culture); }
		}
	}
}
