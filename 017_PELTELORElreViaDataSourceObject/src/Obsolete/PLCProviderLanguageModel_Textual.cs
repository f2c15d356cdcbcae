/*
 * Supplies the PLC-specific parts of the provider code generator through the base class's virtual
 * hooks. AdditionalInitFbInterfaceCode adds two initialized GUID variables to the init function
 * block's VAR section. AdditionalInitMethodCode then assigns those variables and the application
 * name to the driver init structure. For network-scan address derivation, it also adds the scan
 * parameters and, through the base class, the parent-relation search.
 */
namespace PELTELOR.ElreVia.DataSourceObject.Obsolete
{
	using System;
	using System.Diagnostics;
	using System.Text;
	using System.Xml;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.LibManObject;

	class PLCProviderLanguageModel_Textual : ProviderLanguageModel_Textual
	{
		internal PLCProviderLanguageModel_Textual(StandardPLCDataSourceProvider provider, XmlWriter xmlWriter) : base(provider, xmlWriter)
		{
		}
		
		StandardPLCDataSourceProvider Provider
		{
			get
			{
				return (StandardPLCDataSourceProvider)_provider;
			}
		}
		
		/// <summary>
		/// Applies IEC string-literal $ escapes one character at a time, e.g. a'b$ becomes a$'b$$.
		/// A null input throws when st.Length is read.
		/// </summary>
		string IECEscapeString(string st)
		{
			StringBuilder sb = new StringBuilder(st.Length + 10);
			foreach (char ch in st)
			{
				switch (ch)
				{
					case '\n': // Newline
						sb.Append("$N");
						break;
					case '\r': // CR
						sb.Append("$R");
						break;
					case '\t': // Tab
						sb.Append("$T");
						break;
					case '\'': // '
						sb.Append("$\'");
						break;
					case '\"': // "
						sb.Append("$\"");
						break;
					case '$': // $
						sb.Append("$$");
						break;
					default:
						sb.Append(ch);
						break;
				}
			}
			return sb.ToString();
		}
		
		/// <summary>
		/// Declares a variable of the library's Guid struct, built from Guid.ToByteArray. Fields
		/// are printed in hex without leading zeros. On a little-endian host,
		/// 00000001-0002-0003-0405-060708090a0b gives data1 16#1, data2 16#2, data3 16#3 and data4
		/// [16#4, 16#5, 16#6, 16#7, 16#8, 16#9, 16#A, 16#B].
		/// </summary>
		void AppendIecInitializedGuidInst(StringBuilder sb, string stGuidInst, Guid gd)
		{
			// data1 : DWORD;
			// data2, data3 : WORD;
			// data4 : ARRAY[0..7] OF BYTE;
			byte[] b = gd.ToByteArray();
			uint data1 = BitConverter.ToUInt32(b, 0);
			ushort data2 = BitConverter.ToUInt16(b, 4);
			ushort data3 = BitConverter.ToUInt16(b, 6);
			sb.AppendFormat("{0} : Standard_Monitoring_Data_Server_Driver.Plc_Services.Guid := (data1 := 16#{1:X}, data2 := 16#{2:X}, data3 := 16#{3:X}, data4 := [", stGuidInst, data1, data2, data3);
			// Bytes 8 to 14 are each followed by a separator, and byte 15 is written alone, so the
			// array literal has no trailing comma.
			for ( int i = 0; i < 7; i++)
				sb.AppendFormat("16#{0:X}, ", b[i+8]);
			sb.AppendFormat("16#{0:X}]);", b[15]);
		}
		
		protected override string AdditionalInitFbInterfaceCode
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				Guid code = Guid.Empty, data = Guid.Empty;

				if (CompilerVersions.GE_V34_1)
				{
					code = Provider.CodeGuid;
					data = Provider.DataGuid;
					if (code == Guid.Empty && data == Guid.Empty)
					{
						// this application hasn't been compiled!
						Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null, "APEnvironment.Engine.Projects.PrimaryProject != null");
						Debug.Assert(APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, this._provider.ApplicationGuid), "APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, ApplicationGuid)");

						string stAppPath = _provider.GetApplicationPath(APEnvironment.Engine.Projects.PrimaryProject.Handle, _provider.ApplicationGuid);
						string stError = String.Concat(String.Format(Strings.AppNotCompiled_Error, stAppPath), " ", Strings.AppNotCompiled_SuffixCompileError);
						sb.AppendLine(string.Format("{{error '{0}' show_compile}}", stError));
					}
				}
				else
				{
					APEnvironment.LanguageModelMgr.GetDownloadIds(_provider.ApplicationGuid, out code, out data);
					if (code == Guid.Empty && data == Guid.Empty)
					{
						// this application hasn't been compiled - so we use our guids instead
						code = Provider.CodeGuid;
						data = Provider.DataGuid;
					}
				}

				// These variable names must match the ones AdditionalInitMethodCode assigns from.
				AppendIecInitializedGuidInst(sb, "__codeGuid", code);
				AppendIecInitializedGuidInst(sb, "__dataGuid", data);
				return sb.ToString();
			}
		}

		/// <summary>
		/// The base class passes the name of the driver init structure variable, so every line here
		/// is an assignment to that structure.
		/// </summary>
		protected override string AdditionalInitMethodCode(string stInitInstance)
		{
			StringBuilder sb = new StringBuilder();

			sb.AppendFormat(
				@"
						{0}.appIdentification.gdCode := {1};
						{0}.appIdentification.gdData := {2};
						{0}.appIdentification.stAppName := '{3}';",
						stInitInstance, "__codeGuid", "__dataGuid", Provider.ApplicationName
			);

			if (_provider._Communication.AddressDerivationType == PlcCommAddressDerivation.ResolutionViaNetworkScan)
			{
				string stNodeName;
				
				if (CompilerVersions.V34_1_30_ACTIVE)
				{
					// there was a bug when generating source code with 3.4.1.30 - so fix that if needed
					stNodeName = IECEscapeString(_provider._Communication.NetworkScanNodeName);
				}
				else
				{
					stNodeName = _provider._Communication.NetworkScanNodeName;
				}

				// The node name is wrapped in double quotes to form a wide-string literal. The
				// flags are cast to uint so they print as a number, not an enum name.
				sb.AppendFormat(@"
                        {0}.bUseDynamicAddressResolution := {1};
                        {0}.addrResolutionInfo.udiSearchedDeviceId := {2};
                        {0}.addrResolutionInfo.udiSearchedDeviceType := {3};
                        {0}.addrResolutionInfo.udiSearchedDeviceVersion := {4};
                        {0}.addrResolutionInfo.wsDeviceNodeName := {5};
                        {0}.addrResolutionInfo.udiSearchFlags := {6};",
						stInitInstance, "TRUE", _provider._Communication.TargetIdAsNumber, _provider._Communication.NetworkScanTargetType, _provider._Communication.TargetVersionAsNumber, "\"" + stNodeName + "\"", (uint)_provider._Communication.NetworkScanFlags
				);

				// Adds parent-relation search code only when the communication settings ask for a
				// search by network location.
				AddNetworkLocationInitCode(stInitInstance, _provider._Communication.NetworkScanFlags, sb);
			}
			return sb.ToString();
		}		
	}
}
