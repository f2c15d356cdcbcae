namespace PELTELOR.ElreVia.DataSourceObject.Obsolete
{
	using System;
	using System.Diagnostics;
	using System.Text;
	using System.Xml;
	
	using PELTELOR.ElreVia.Core.LanguageModel;
	
	abstract class ProviderLanguageModel_Textual
	{
		protected readonly StandardPLCDataSourceProviderBase _provider;
		protected readonly XmlWriter _xmlWriter;
		
		protected ProviderLanguageModel_Textual(StandardPLCDataSourceProviderBase provider, XmlWriter xmlWriter)
		{
			Debug.Assert(provider != null, "provider != null");
			Debug.Assert(xmlWriter != null, "xmlWriter != null");
			_provider = provider;
			_xmlWriter = xmlWriter;
		}
		
		/// <summary>
		/// The function block is written before its methods, and both methods point at it through
		/// the same pou id. The result is true whenever the method returns normally.
		/// </summary>
		internal bool CreateSnippet()
		{
			LanguageModelHelper lmh = new LanguageModelHelper(this, _provider.MetaObject.Name);
			
			//create implemenation function block
			string stProviderName = Common.GetFunctionBlockName(_provider.MetaObject.Name, "InitProvider", true);
			// The helper properties are evaluated here, as arguments, in order. InitFbInterface
			// drains the helper's shared buffer before returning, so its text does not leak into
			// later properties.
			this.CreateFunctionBlock(_xmlWriter, stProviderName, lmh.InitFbInterface, lmh.InitFbBody, _provider.MetaObject.ObjectGuid, SignatureFlag.AutoImplemented);

			//create implemenation-function "DataSource Init"
			Guid gdPou = _provider.LMGuids[SourceCodeProviderConstants.InitializeLMGuidKey];
			// gdPou equals the id CreateFunctionBlock writes for the pou element, which attaches
			// both methods to that function block.
			CreateMethod(_xmlWriter, gdPou, SourceCodeProviderConstants.InitializeMethodName, lmh.InitFbMyInitInterface, lmh.InitFbMyInitBody, 
				_provider.MetaObject.ObjectGuid, SignatureFlag.AutoImplemented);
			CreateMethod(_xmlWriter, gdPou, SourceCodeProviderConstants.InitializeDataSourceMethodName, lmh. InitFbMyInitDataSourceInterface, lmh.InitFbMyInitDataSourceBody, 
				_provider.MetaObject.ObjectGuid, SignatureFlag.AutoImplemented);
			
			return true;
		}
		
		private void CreateMethod(XmlWriter writer, Guid gdPou, string stName, string stInterface, string stBody, 
			Guid objectGuid, SignatureFlag sf)
		{
			writer.WriteStartElement("method");
			writer.WriteAttributeString("inhibit-online-change", XmlConvert.ToString(true));
			// Each method's own id is looked up in LMGuids by the method name, so an entry must
			// exist for each name passed in.
			writer.WriteAttributeString("id", XmlConvert.ToString(_provider.LMGuids[stName]));
			writer.WriteAttributeString("pou-id", XmlConvert.ToString(gdPou));
			writer.WriteAttributeString("name", stName);
			writer.WriteElementString("interface", GetMessageGuidPragma(objectGuid) + Utilities.GetSignatureFlagAttribute(sf) + stInterface);
			writer.WriteElementString("body", GetMessageGuidPragma(objectGuid) + stBody);
			writer.WriteEndElement();
		}
		
		private void CreateFunctionBlock(XmlWriter writer, string stName, string stInterface, string stBody, Guid objectGuid, 
			SignatureFlag sf)
		{
			writer.WriteStartElement("pou");
			writer.WriteAttributeString("inhibit-online-change", XmlConvert.ToString(true));
			// The function block id is the InitializeLMGuidKey entry, the same value CreateSnippet
			// passes to the methods as pou-id.
			writer.WriteAttributeString("id", XmlConvert.ToString(_provider.LMGuids[SourceCodeProviderConstants.InitializeLMGuidKey]));
			writer.WriteAttributeString("name", stName);
			writer.WriteElementString("interface", GetMessageGuidPragma(objectGuid) + Utilities.GetSignatureFlagAttribute(sf) + stInterface);
			writer.WriteElementString("body", GetMessageGuidPragma(objectGuid) + stBody);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Generates {nobp} and {messageguid} pragmas that's used by internal logic to map a pou
		/// to a data source
		/// </summary>
		private static string GetMessageGuidPragma(Guid gdObject)
		{
			// Doubled braces escape the format string. A GUID g yields {nobp}{messageguid 'g'}
			// followed by a newline.
			return string.Format("{{nobp}}{{messageguid '{0}'}}\n", gdObject);
		}
		
		/// <summary>
		/// The hooks default to null. The helper treats null and empty text the same: nothing is
		/// added.
		/// </summary>
		protected virtual string AdditionalInitFbInterfaceCode
		{
			get
			{
				return null;
			}
		}

		protected virtual string AdditionalInitFbBodyCode
		{
			get
			{
				return null;
			}
		}
		
		protected virtual string AdditionalInitMethodCode(string stInitInstance)
		{
			return null;
		}

		protected void AddNetworkLocationInitCode(string stInitInstance, PlcCommNetworkScanSearchTypeFlags searchFlags, StringBuilder sb)
		{
			if (_provider._Communication.SearchByNetworkLocation)
			{
				string stIfRouterAvailable = String.Empty;
				// The router check is nested only when the scan flags include AccessIsViaRouter;
				// otherwise placeholder {3} stays empty.
				if ((searchFlags & PlcCommNetworkScanSearchTypeFlags.AccessIsViaRouter) != 0)
				{
					stIfRouterAvailable = string.Format(@"{{IF NOT defined(CMPROUTER_AVAILABLE)}}
															{{error '{0}' show_compile}}
														{{END_IF}}", Strings.SearchForChildOfUsNotSupportedByDevice);
				}
				
				sb.AppendFormat(@"
						{{IF defined(variable:DSD_STANDARDMONITORING_VERSION_ATLEAST_3_2_0_1)}}
							{0}.addrResolutionInfo.stParentRelations := '{1}';
							{3}
						{{ELSE}}
							{{error '{2}' show_compile}}
						{{END_IF}}",
					stInitInstance,
					_provider._Communication.NetworkScanChildOf,
					Strings.NetworkRelativeSearchNotSupportedByLib,
					stIfRouterAvailable
				);
			}
		}
		
		/// <summary>
		/// contains the code generation logic for the init function block of a provider
		/// </summary>
		private class LanguageModelHelper
		{
			readonly StandardPLCDataSourceProviderBase _provider;
			readonly ProviderLanguageModel_Textual _providerLM;
			
			string _stObjectName;
			/// <summary>
			/// These bases are joined with the object name by the properties at the end of the
			/// class, e.g. object DS1 gives __DriverDS1, __initGeneralDS1 and __initStandardPLCDS1.
			/// </summary>
			const string DriverInstBase = "__Driver";
			const string DriverGeneralInitBase = "__initGeneral";
			const string DriverInitBase = "__initStandardPLC";
			const string ServiceBuffer = "__serviceBuffer";
			
			/// <summary>
			/// Shared scratch buffer used by InitFbInterface and InitFbMyInitDataSourceBody.
			/// GetReturnValue empties it, so each of these reads starts from an empty buffer only
			/// if the previous one reached GetReturnValue.
			/// </summary>
			StringBuilder _sbTemp = new StringBuilder();

			public LanguageModelHelper(ProviderLanguageModel_Textual lmProvider, string stObjectName)
			{
				Debug.Assert(lmProvider != null, "lmProvider != null");
				_provider = lmProvider._provider;
				_providerLM = lmProvider;
				_stObjectName = stObjectName;
			}

			public string InitFbInterface
			{
				get
				{
					string stProviderName = Common.GetFunctionBlockName(_stObjectName, "InitProvider", true);
					// Declares the hidden function block with the driver instance, general and
					// specific init structures, the service buffer and any subclass declarations.
					if (_provider._Communication.AddressDerivationType != PlcCommAddressDerivation.ResolutionViaNetworkScan)
					{
						_sbTemp.Append("{implicit on}\r\n");
						_sbTemp.AppendFormat("{{attribute 'hide'}}\r\nFUNCTION_BLOCK {0}\r\n", stProviderName);
						_sbTemp.Append("VAR\r\n");
						_sbTemp.AppendFormat("{0} : {1};\r\n", DriverInstance, _provider.DriverTypeName);
						_sbTemp.AppendFormat("{0} : Standard_Monitoring_Data_Server_Driver.Dataserver_Interfaces.DriverInitInfo;\r\n", DriverGeneralInit);
						_sbTemp.AppendFormat("{0} : {1};\r\n", DriverInit, _provider.DriverInitTypeName);
						// The upper bound uses integer division, so a ServiceBufferSize of 1024
						// gives ARRAY[0..256] OF DWORD, which is 257 elements.
						_sbTemp.AppendFormat("{0} : ARRAY[0..{1}] OF DWORD;", ServiceBuffer, _provider._Communication.ServiceBufferSize/4);
						
						string stAddonCode = _providerLM.AdditionalInitFbInterfaceCode;
						if (!string.IsNullOrEmpty(stAddonCode))
							_sbTemp.Append(stAddonCode);

						_sbTemp.Append("END_VAR\r\n");
						_sbTemp.Append("{implicit off}\r\n");
					}
					else
					{
						_sbTemp.Append("{implicit on}\r\n");
						_sbTemp.AppendFormat("{{attribute 'hide'}}\r\nFUNCTION_BLOCK {0}\r\n", stProviderName);
						_sbTemp.Append("VAR\r\n");
						_sbTemp.AppendFormat("{0} : {1};\r\n", DriverInstance, _provider.DriverTypeName);
						_sbTemp.AppendFormat("{0} : Standard_Monitoring_Data_Server_Driver.Dataserver_Interfaces.DriverInitInfo;\r\n", DriverGeneralInit);
						_sbTemp.AppendFormat("{0} : {1};\r\n", DriverInit, _provider.DriverInitTypeName);
						_sbTemp.AppendFormat("{0} : ARRAY[0..{1}] OF DWORD;", ServiceBuffer, _provider._Communication.ServiceBufferSize/4);
						
						string stAddonCode = _providerLM.AdditionalInitFbInterfaceCode;
						if (!string.IsNullOrEmpty(stAddonCode))
							_sbTemp.Append(stAddonCode);

						_sbTemp.Append("END_VAR\r\n");
						_sbTemp.Append("{implicit off}\r\n");
					}
					return GetReturnValue();
				}
			}
			
			public string InitFbBody
			{
				get
				{
					// Returns the hook text, or an empty string when the hook gives null or empty.
					string stBodyCode = _providerLM.AdditionalInitFbBodyCode;
					if (stBodyCode != null && stBodyCode.Length > 0)
						return stBodyCode;
					else
						return string.Empty;
				}
			}
			
			public string InitFbMyInitInterface
			{
				get
				{
					return string.Format("METHOD {0}: BOOL\r\n", SourceCodeProviderConstants.InitializeMethodName);
				}
			}
			
			public string InitFbMyInitBody
			{
				get
				{
					// The hook receives the init structure's name, so subclass assignments target
					// it. Its text comes first in the accumulated login block.
					string stAdditionalCode = _providerLM.AdditionalInitMethodCode(DriverInit);
					StringBuilder use_static_login = new StringBuilder(1000);
					
					if (!string.IsNullOrEmpty(stAdditionalCode))
					{
						use_static_login.Append(stAdditionalCode);
					}
					
					// Below compiler 3.3, only AskForCredentials enables device login. From 3.3
					// on, any login type except NoLogin enables it, and UseDefaultLogin also
					// writes the stored user name and password as literals.
					if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,3,0,0) && _provider._Communication.LoginType == LoginType.AskForCredentials)
						use_static_login.AppendLine(string.Format("{0}.bWithDeviceLogin := TRUE;\r\n", DriverInit));
					
					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,3,0,0))
					{
						if (_provider._Communication.UpdateWhileInStop)
						{
							// Update-in-stop is guarded by the library version symbol, with a
							// compile error when the library is older than 3.3.0.0.
							use_static_login.AppendLine("{IF NOT defined(variable:DSD_STANDARDMONITORING_VERSION_ATLEAST_3_3_0_0)}");
							string stLibTooOld = string.Format(Strings.NewerDriverVersionLib_Param_Error, "3.3.0.0");
							use_static_login.AppendLine(string.Format("\t{{error '{0}' show_compile}}", stLibTooOld));
							use_static_login.AppendLine("{ELSE}");
							use_static_login.AppendLine(string.Format("\t{0}.bUpdateInStopMode := TRUE;", DriverInit));
							use_static_login.AppendLine("{END_IF}");
						}
						
						if (_provider._Communication.LoginType != LoginType.NoLogin)
							use_static_login.AppendLine(string.Format("{0}.bWithDeviceLogin := TRUE;\r\n", DriverInit));
						
						if (_provider._Communication.LoginType == LoginType.UseDefaultLogin)
						{
							use_static_login.AppendLine(string.Format("{0}.bAskForCredentials := FALSE;\r\n", DriverInit));
							use_static_login.AppendLine(string.Format("{0}.credentials.stUser := '{1}';\r\n", DriverInit, _provider._Communication.Credentials.UserName));
							use_static_login.AppendLine(string.Format("{0}.credentials.stPassword := '{1}';\r\n", DriverInit, _provider._Communication.Credentials.Password));
						}
					}
					
					StringBuilder sbMyInitBody;

					// Without network scan, the address is fixed. From compiler 3.4.1, an empty
					// TargetAddress adds a compile error before the init code.
					if (_provider._Communication.AddressDerivationType != PlcCommAddressDerivation.ResolutionViaNetworkScan)
					{
						sbMyInitBody = new StringBuilder(500);
						if (CompilerVersions.GE_V34_1 && String.IsNullOrEmpty(_provider._Communication.TargetAddress))
							sbMyInitBody.AppendLine(string.Format("{{error '{0}' show_compile}}",Strings.MissingCommunicationAddress_Error));

						// Placeholder {3} receives the accumulated login and hook text. {9} is
						// DriverInitVersion minus one, so version 3 yields dwDataVersion := 2.
						sbMyInitBody.AppendFormat(@"{{implicit on}}
							{0}.dwDataSize := DINT_TO_DWORD(SIZEOF({1}));
							{0}.dwDataTag := Data_Server.Dataserver_Interfaces.DriverInitConstants.Customer_Standard OR {2};
							{0}.dwDataVersion := {9};
							{3}
							{1}.stPlcAddr := '{4}';
							{1}.udiInitialCommBufferSize := {5};
							{1}.pServiceBuffer := ADR({6});
							{1}.ServiceBufferSize := {7};
							{8}.Initialize('', ADR({0}), ADR({1}));
							{{implicit off}}",
							DriverGeneralInit,
							DriverInit,
							_provider.DriverInitTypeConstantName,
							use_static_login,
							_provider._Communication.TargetAddress,
							_provider._Communication.InitialCommBufferSize,
							ServiceBuffer,
							_provider._Communication.ServiceBufferSize,
							DriverInstance,
							_provider.DriverInitVersion-1
						);
						return sbMyInitBody.ToString();
					}
					else
					{
						sbMyInitBody = new StringBuilder(4000);
						string lib_too_old = String.Format("{{error '{0}' show_compile}}\r\n", Strings.NewerDriverVersionLib_Error);
						sbMyInitBody.AppendFormat(@"{{implicit on}}{{IF defined(variable:DSD_STANDARDMONITORING_VERSION_ATLEAST_3_1_2_0)}}
							{0}.dwDataSize := DINT_TO_DWORD(SIZEOF({1}));
							{0}.dwDataTag := Data_Server.Dataserver_Interfaces.DriverInitConstants.Customer_Standard OR {2};
							{0}.dwDataVersion := {9};
							{3}
							{1}.stPlcAddr := '{4}';
							{1}.udiInitialCommBufferSize := {5};
							{1}.pServiceBuffer := ADR({6});
							{1}.ServiceBufferSize := {7};
							{8}.Initialize('', ADR({0}), ADR({1}));
                            {{ELSE}}
                            {10}
                            {{END_IF}}
							{{implicit off}}",
							DriverGeneralInit,
							DriverInit,
							_provider.DriverInitTypeConstantName,
							use_static_login,
							_provider._Communication.TargetAddress,
							_provider._Communication.InitialCommBufferSize,
							ServiceBuffer,
							_provider._Communication.ServiceBufferSize,
							DriverInstance,
							_provider.DriverInitVersion-1,
							lib_too_old
						);
						return sbMyInitBody.ToString();
					}
				}
			}
			
			public string InitFbMyInitDataSourceInterface
			{
				get
				{
					// The method takes a pointer to the data source, which the body below fills
					// with the update rate and the driver instance.
					return string.Format("METHOD {0}: BOOL\r\nVAR_INPUT\r\n\tpDataSource: POINTER TO DataSource;\r\nEND_VAR\r\n",
						SourceCodeProviderConstants.InitializeDataSourceMethodName);
				}
			}
			
			public string InitFbMyInitDataSourceBody
			{
				get
				{
					try
					{
						_sbTemp.Append("{implicit on}\r\n");
						_sbTemp.AppendFormat("pDataSource^._dwUpdateRate := {0};\r\n", _provider._Communication.CycleTime);
						_sbTemp.AppendFormat("pDataSource^._driver := {0};\r\n", DriverInstance);
						// _driver2 and _driver3 are assigned only when the dataserver version
						// symbol is defined and the driver type carries the matching attribute, so
						// older libraries compile without them.
						_sbTemp.AppendFormat("{{IF defined(variable:__DATASERVER_VERSION_3_0_2_1) AND hasattribute(pou:{0}, 'ImplementsDataSourceDriver2')}}\r\n\tpDataSource^._driver2 := {1};\r\n{{END_IF}}\r\n{{IF defined(variable:__DATASERVER_VERSION_3_1_3_0) AND hasattribute(pou:{0}, 'ImplementsDataSourceDriver3')}}\r\n\tpDataSource^._driver3 := {1};\r\n{{END_IF}}\r\n",
							_provider.DriverTypeName,
							DriverInstance
						);
						_sbTemp.Append("{implicit off}\r\n");
						return GetReturnValue();
					}
					catch(Exception)
					{
						// Any exception while formatting yields an empty body rather than
						// propagating.
						return string.Empty;
					}
				}
			}
			
			private string GetReturnValue()
			{
				// Reads and then clears the shared buffer, so the next property that appends to it
				// starts empty.
				string stReturn = _sbTemp.ToString();
				_sbTemp.Remove(0, _sbTemp.Length);
				return stReturn;
			}
			
			/// <summary>
			/// These names are recomputed on every access from the base constant and the object
			/// name given to the constructor.
			/// </summary>
			private string DriverInstance { get { return string.Format("{0}{1}", DriverInstBase, _stObjectName); } }
			private string DriverGeneralInit { get { return string.Format("{0}{1}", DriverGeneralInitBase, _stObjectName); } }
			private string DriverInit { get { return string.Format("{0}{1}", DriverInitBase, _stObjectName); } }
		}
	}
}
