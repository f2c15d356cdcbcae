/*
 * Supplies the symbolic provider's part of the driver init method. It sets the driver init
 * instance's monitoringMode from the provider's configured mode, then adds network-scan or TCP
 * connection setup. Network scan is chosen when both checks hold, and nothing more is added when
 * neither holds.
 */
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DataSourceObject.CodeGeneration
{
	class SymbolicProviderLanguageModel : ProviderLanguageModel
	{
		internal SymbolicProviderLanguageModel (StandardSymbolicDataSourceProvider provider, LanguageModelContainer lmContainer) : base (provider, lmContainer)
		{
		}

		protected override IStatement AdditionalInitMethodCode (IExpression driverInitInst)
		{
			Debug.Assert (driverInitInst != null, "driverInitInst != null");
			var driverInitCode = LMHelp.CreateSequenceStatement ();

			IExpression monitoringMode = LMHelp.CreateCompoAccess (DUP (driverInitInst), "monitoringMode");
			driverInitCode.AddStatement (LMBuilder.CreateAssignmentStatement (null, monitoringMode, LMBuilder.ParseExpression (MonitoringMode, false)));

			if (UsingNetworkScan ())
				driverInitCode.AddStatement (GenerateNetworkScanInitCode (driverInitInst));
			else if (UsingTCPConnection ())
				driverInitCode.AddStatement (GenerateTCPConnectionInitCode (driverInitInst));

			return driverInitCode;
		}

		#region private stuff

		/// <summary>
		/// Maps the provider's mode to the qualified enumeration text that is parsed as the
		/// monitoringMode expression: RegisterVarList gives VarListMonitoring, and any other value,
		/// Simple included, gives Simple.
		/// </summary>
		private string MonitoringMode
		{
			get
			{
				var mode = Provider.MonitoringMode;
				switch (mode)
				{
					case SymbolicMonitoringMode.RegisterVarList:
					    return "Standard_Monitoring_Data_Server_Driver.Plc_Services.PlcSymbolicMonitoringType.VarListMonitoring";
					default:
                        return "Standard_Monitoring_Data_Server_Driver.Plc_Services.PlcSymbolicMonitoringType.Simple";
				}
			}
		}

		private StandardSymbolicDataSourceProvider Provider
		{
			get { return (StandardSymbolicDataSourceProvider) _provider; }
		}

		#endregion
	}
}
