/*
 * Extends the base textual provider model for a symbolic provider. It adds init-method code that
 * sets the monitoring mode on the given init instance. For net-project address derivation it also
 * sets the dynamic address-resolution fields and the network location code.
 */
namespace PELTELOR.ElreVia.DataSourceObject.Obsolete
{
    using System.Text;
	using System.Xml;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Core.LanguageModel;

	internal class SymbolicProviderLanguageModel_Textual : ProviderLanguageModel_Textual
	{
		internal SymbolicProviderLanguageModel_Textual(StandardSymbolicDataSourceProvider provider, XmlWriter xmlWriter) : base(provider, xmlWriter) {}
	
		private StandardSymbolicDataSourceProvider Provider
		{
			get
			{
				return (StandardSymbolicDataSourceProvider)_provider;
			}
		}

		/// <summary>
		/// RegisterVarList maps to VarListMonitoring, and every other mode maps to Simple.
		/// </summary>
		private string MonitoringMode
		{
			get
			{
				SymbolicMonitoringMode mm = Provider.MonitoringMode;

				if (mm == SymbolicMonitoringMode.RegisterVarList)
				{
					return "Standard_Monitoring_Data_Server_Driver.Plc_Services.PlcSymbolicMonitoringType.VarListMonitoring";
				}
				else
				{
					return "Standard_Monitoring_Data_Server_Driver.Plc_Services.PlcSymbolicMonitoringType.Simple";
				}
			}
		}

		protected override string AdditionalInitMethodCode(string stInitInstance)
		{
			StringBuilder sb = new StringBuilder();

			sb.AppendLine(string.Format("{0}.monitoringMode := {1};", stInitInstance, MonitoringMode));
			// Resolution fields are emitted only for net-project derivation. The node name is
			// wrapped in double quotes, and the flags are cast to uint so the enum prints as a
			// number. AddNetworkLocationInitCode then appends more lines to the same builder.
			if(Provider._Communication.AddressDerivationType == PlcCommAddressDerivation.NetprojectDerivation)
			{
				sb.AppendLine(string.Format(@"
                        {0}.bUseDynamicAddressResolution := {1};
                        {0}.addrResolutionInfo.udiSearchedDeviceId := {2};
                        {0}.addrResolutionInfo.udiSearchedDeviceType := {3};
                        {0}.addrResolutionInfo.udiSearchedDeviceVersion := {4};
                        {0}.addrResolutionInfo.wsDeviceNodeName := {5};
                        {0}.addrResolutionInfo.udiSearchFlags := {6};"
				, stInitInstance
				, "TRUE"
				, Provider._Communication.TargetIdAsNumber
				, Provider._Communication.NetworkScanTargetType
				, Provider._Communication.TargetVersionAsNumber
				, "\"" + Provider._Communication.NetworkScanNodeName + "\""
				, (uint)Provider._Communication.NetworkScanFlags
				));

				AddNetworkLocationInitCode(stInitInstance, Provider._Communication.NetworkScanFlags, sb);
			} 

			return sb.ToString();
		}
    }
}
