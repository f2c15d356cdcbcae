using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.IO;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet;
using PELTELOR.ElreVia.IniFiles;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
	#region CIPEDSFile

	public class CIPEDSFile
	{
		private List<CIPParameterGroup> _paramgrouplist = new List<CIPParameterGroup>();
		private List<CIPParameter> _parameterlist = new List<CIPParameter>();
		private List<CIPAssembly> _assemblylist = new List<CIPAssembly>();
		private System.IO.Stream _stream;
		private IDeviceObject _device;

		private Hashtable _htParameters = new Hashtable();
		private Hashtable _htAssemblies = new Hashtable();
		private int iModuleType;
		private bool _bFileMissing;
		public IniFile _iniFile;
		private string _fileKey = "Common.File.EDS.NativeDescription";
		private bool _bHasEDSFile;
		private uint uiCfgAssembly;

		public ConnectionManagerSection ConnectionManager;
		public IOInfoSection IOInfo;
		public DeviceSection Device;

		/// <summary>
		/// Constructor to initialize
		/// </summary>
		/// <param name="con"></param>
		public CIPEDSFile (IConnector con)
		{
			_device = con.GetDeviceObject ();
			iModuleType = con.ModuleType;
			ReadAllObjects ();
		}

		/// <summary>
		/// Constructor to initialize
		/// </summary>
		/// <param name="con"></param>
		/// <param name="fileKey">Key of the EDS file to read (i.e. Common.File.EDS.NativeDescription or Common.File.EDS.InterpretedDescription)</param>
		public CIPEDSFile (IConnector con, string fileKey)
		{
			_device = con.GetDeviceObject ();
			iModuleType = con.ModuleType;
			_fileKey = fileKey;
			ReadAllObjects ();
		}
		public bool HasEDSFile {
			get {
				return this._bHasEDSFile;
			}
		}
		/// <summary>
		/// Opens the EDS file of the device
		/// </summary>
		/// <returns></returns>
		private void OpenEdsFile ()
		{
			if (_device != null && _device.DeviceInfo != null) {
				IRepositoryFileReference additionalFile = _device.DeviceInfo.AdditionalFiles [_fileKey];
				if (additionalFile != null) {
					_bHasEDSFile = true;
					try {
						if (!_bFileMissing) {
							_stream = additionalFile.OpenFileStream ();
						}
					} catch {
						//no file available
						//file not found message because maybe no matching .eds file was found
						APEnvironment.MessageService.Error (Strings.EDSFileNotFound, Strings.keyEDSFileNotFound, null );
						_bFileMissing = true;
					}
				}
			}
		}

		/// <summary>
		/// Closes the EDS File of the device
		/// </summary>
		/// <returns></returns>
		private void CloseEdsFile ()
		{
			if (_stream != null) {
				_stream.Close ();
			}
		}

		/// <summary>
		/// Lodas the EDS file from stream into eds file structs
		/// </summary>
		/// <param name="sr"></param>
		/// <returns></returns>
		private void Load (System.IO.StreamReader sr)
		{
			string stLine = null;
			int iIndex;
			IniSection secLastSection = null;
			bool bMultilineEntry = false;
			string stKey = string.Empty;

			// Lines are trimmed before any test, so indented section headers, keys and
			// continuation lines are matched the same as unindented ones.
			while ((stLine = sr.ReadLine ()) != null) {				
				stLine = stLine.Trim();
				//new section?
				if (stLine.StartsWith ("[")) {
					bMultilineEntry = false;
					int iEnd = stLine.IndexOf (']');
					// A header without a closing bracket takes the rest of the line as its name;
					// for "[Params" the name becomes "Params".
					if (iEnd == -1) { // simply get rest of line
						iEnd = stLine.Length;
					}
					secLastSection = new IniSection ();
					secLastSection.SetSectionName (stLine.Substring (1, iEnd - 1));
					_iniFile.AddSection (secLastSection);
					continue;
				} else {										
					//check if we have a section!
					if (secLastSection == null) {
						// Lines before the first section header are skipped.
						continue;
					}

					// Lines starting with "$" and blank lines are skipped, also in the middle of
					// an entry that spans several lines.
					if (stLine.StartsWith ("$") || stLine == string.Empty) {
						continue;
					}

					if (!bMultilineEntry) {

						//get / split key		
						iIndex = stLine.IndexOf ('=');
						// A line that has no "=" and is not part of a pending entry is dropped.
						if (iIndex != -1) {
							int iCommentInline = stLine.IndexOf (';');
							if (iCommentInline != -1) {
								// A one-line entry ends at the first ";". For "Param1 = 0,,,;" the
								// key is "Param1 " and the value is " 0,,," (untrimmed). A ";"
								// inside a quoted string before the real end would cut the value
								// short.
								string stEntryValue = stLine.Substring (iIndex + 1, iCommentInline - iIndex - 1);
								secLastSection.AddSectionEntry (stLine.Substring (0, iIndex), stEntryValue);
								continue;
							} else {
								// With no ";" on the line, the entry continues on following lines
								// until one of them brings the collected text to end with ";".
								bMultilineEntry = true;

								//get / split key		
								iIndex = stLine.IndexOf ('$');
								if (iIndex != -1) {
									stKey = stLine.Substring (0, iIndex);
								} else {
									stKey = stLine;
								}
							}
						}
					} else {
						iIndex = stLine.IndexOf ('$');
						if (iIndex != -1) {
							// On continuation lines, anything from "$" onward is cut off before
							// the text is appended.
							stLine = stLine.Substring (0, iIndex).Trim ();
						}
						// Parts are joined with no separator, so "Param1 = 0," followed by "6,;"
						// becomes "Param1 = 0,6,;".
						stKey += stLine;
						if (stKey.EndsWith (";")) {
							//get / split key		
							iIndex = stKey.IndexOf ('=');
							// The last ";" closes a multi-line entry, so earlier ";" characters
							// inside it stay part of the value.
							int iCommentInline = stKey.LastIndexOf (';');
							string stEntryValue = stKey.Substring (iIndex + 1, iCommentInline - iIndex - 1);
							secLastSection.AddSectionEntry (stKey.Substring (0, iIndex), stEntryValue);
							stKey = string.Empty;
							bMultilineEntry = false;
							continue;
						}
					}
				}
			}
		}

		/// <summary>
		/// reads the EDS file and returns all parameter objects
		/// </summary>
		/// <returns>list of the parameter objects</returns>
		private List<CIPParameter> ReadAllObjects ()
		{
			//open EDS file
			OpenEdsFile ();
			// When no EDS stream could be opened, _iniFile stays null, no section objects are
			// created, and the lists stay empty.
			if (_stream != null) {
				_iniFile = new IniFile ();
				// Every section reader below searches _iniFile, so it has to be filled before any
				// of them runs.
				Load (new System.IO.StreamReader (_stream));

				//read parameter section
				ReadParameterSection ();
				//read parameter group section
				ReadParameterGroupSection ();
				//read the assembly sections
				ReadAssemblySection ();
				// The module type decides which sections are read. Only 101, 49, 102 and 120 are
				// handled; for any other value ConnectionManager, IOInfo and Device stay null, and
				// callers have to check for that.
				switch (iModuleType) {
				case 101:
					ConnectionManager = new ConnectionManagerSection (this);
					break;
				case 49:
					IOInfo = new IOInfoSection (this);
					// The configuration assembly number from [ParamClass] is read only for module
					// type 49; for the other types GetConfigAssembly always returns null.
					ReadParamClassSection ();
					break;
				case 102:
				case 120:
					Device = new DeviceSection (this);
					ConnectionManager = new ConnectionManagerSection (this);
					break;
				}
			}
			// The stream is closed on every path. The parsed data stays in memory.
			CloseEdsFile ();
			return _parameterlist;
		}

		/// <summary>
		/// Reads the parameter group Section of an EDS File
		/// </summary>
		/// <returns></returns>
		private void ReadParameterGroupSection ()
		{			
			IniSection XmlParamGroupSection = _iniFile.Find ("groups");
			if (XmlParamGroupSection != null) {
				//filter for nodes containing "ParamaterGroupN"
				for (int i = 0; i < XmlParamGroupSection.GetCount (); i++) {
					// Entries are fetched with a 1-based index.
					IniSectionEntry entry = XmlParamGroupSection.GetSectionEntry (i+1);
					if (entry.GetKey ().StartsWith ("group")) {
						CIPParameterGroup pgroup = new CIPParameterGroup ();
						if (pgroup.ParseGroupLine (entry.GetValue ())) {
							_paramgrouplist.Add (pgroup);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Reads the parameter Section of an EDS File
		/// </summary>
		/// <returns></returns>
		private void ReadParameterSection ()
		{
			IniSection XmlParamSection = _iniFile.Find ("params");			
			if (XmlParamSection != null) {
				//filter for nodes containing "ParamaterN"
				for (int i = 0; i < XmlParamSection.GetCount (); i++) {
					IniSectionEntry XmlEntry = XmlParamSection.GetSectionEntry (i+1);
					string key = XmlEntry.GetKey ();
					// Only keys starting with lower-case "param" are taken. The lookup below uses
					// the key as it stands, so lookups work only if the keys come lower-cased from
					// IniFile.
					if (key.StartsWith ("param")) {
						//Create parameter and parse the paramater attributes
						CIPParameter objParam = new CIPParameter ();
						objParam.ParseParamLine (XmlEntry.GetValue ());
						
						// Check whether there is an entry enumn
						IniSectionEntry XmlEnumEntry = XmlParamSection.GetSectionEntry ("enum" + key.Substring (5));
						if (XmlEnumEntry != null) {							
							objParam.ParseEnumLine (XmlEnumEntry.GetValue ());
						} else if (objParam.stDatatype.Trim ().ToUpperInvariant ().Equals ("BOOL")) {
							// Don't have an enum entry, but param type is BOOL, we need to add two enums
							if (objParam.enumtypelist == null) {
								objParam.enumtypelist = new List<EnumType> ();
							}
							EnumType enumtype1 = new EnumType ();
							EnumType enumtype2 = new EnumType ();
							enumtype1.stEnumString = "FALSE";
							enumtype1.usEnumValue = 0;
							objParam.enumtypelist.Add (enumtype1);
							enumtype2.stEnumString = "TRUE";
							enumtype2.usEnumValue = 1;
							objParam.enumtypelist.Add (enumtype2);
						}
						_parameterlist.Add (objParam);
						// Hashtable.Add throws on a repeated key, so two entries with the same
						// ParamN key make the whole read fail.
						_htParameters.Add (key, objParam);
					}
				}
			}			
		}

		/// <summary>
		/// Reads the Assembly sections of an EDS File
		/// </summary>
		/// <returns></returns>
		private void ReadAssemblySection ()
		{
			IniSection iniSection = _iniFile.Find ("Assembly");

			if (iniSection != null) {
				//filter for nodes containing "AssemblyN"
				for (int i = 0; i < iniSection.GetCount (); i++) {
					IniSectionEntry entry = iniSection.GetSectionEntry (i +1);
					string key = entry.GetKey ();
					// Both "assem" and "proxiedassem" keys are stored in the same table.
					// GetAssembly, however, finds only keys starting with "assem".
					if (key.StartsWith ("assem") || key.StartsWith ("proxiedassem")) {
						//Create assembly and parse the assembly attributes
						CIPAssembly assembly = new CIPAssembly ();
						assembly.ParseAssemblyLine (key, entry.GetValue (), this);
						_assemblylist.Add (assembly);
						// A repeated assembly key throws here, just as a repeated parameter key
						// does.
						_htAssemblies.Add (key, assembly);
					}
				}
			}
		}

		/// <summary>
		/// Reads the parameter class section of the EDS file
		/// </summary>
		/// <returns></returns>
		private void ReadParamClassSection ()
		{
			IniSection paramClassSection = _iniFile.Find ("ParamClass");
			if (paramClassSection != null) {
				for (int i = 0; i < paramClassSection.GetCount (); i++) {
					IniSectionEntry entry = paramClassSection.GetSectionEntry (i+1);
					if (entry.GetKey ().ToLowerInvariant ().Trim ().Equals ("cfgassembly")) {						
						NumberStyles ns = NumberStyles.None;
						string stNumber = entry.GetValue ().Trim ().ToLowerInvariant ();
						// Accepts both hex with a "0x" prefix and decimal. If parsing fails,
						// uiCfgAssembly becomes 0, which GetConfigAssembly treats as "no
						// configuration assembly".
						if (stNumber.StartsWith ("0x")) {
							ns = NumberStyles.HexNumber;
							stNumber = stNumber.Replace ("0x", "");
						} else {
							ns = NumberStyles.Integer;
						}
						uint.TryParse (stNumber, ns, null, out uiCfgAssembly);
						// Only the first cfgassembly entry is used.
						break;
					}
				}
			}
		}

		/// <summary>
		/// Returns a list of all assemblies.
		/// </summary>
		public List<CIPAssembly> GetAllAssemblies {
			get {return _assemblylist;}
		}

		/// <summary>
		/// Returns a list of all parameters.
		/// </summary>
		public List<CIPParameter> GetAllParameters {
			get { return _parameterlist;}
		}

		/// <summary>
		/// Returns the Parameter with the given Key.
		/// </summary>
		/// <param name="stParam">parameter id with prefix "Param"</param>
		/// <returns>Parameter object or NULL if parameter was not found</returns>
		public CIPParameter GetParam (string stParam)
		{
			// The lookup is case-insensitive on the caller's side: "Param5" looks up "param5".
			string stKey = stParam.ToLowerInvariant ();
			if (stKey.StartsWith ("param") && _htParameters.Contains (stKey) ) {
				return (CIPParameter)_htParameters [stKey];
			}
			return null;
		}

		/// <summary>
		/// Returns a list of all parameter groups.
		/// </summary>
		/// <returns>List of CIPParameterGroup objects</returns>        
		public List<CIPParameterGroup> GetParamGroupList ()
		{
			return _paramgrouplist;
		}

		/// <summary>
		/// Returns all parameters that belong to the specific parameter group.
		/// </summary>
		/// <param name="ParamGroup">Parameter group for searching the parameters</param>
		/// <returns>List of CIPParameter objects</returns>    
		public List<CIPParameter> GetParameterOfGroup (CIPParameterGroup ParamGroup)
		{
			List<CIPParameter> listParam = new List<CIPParameter> ();
			if (ParamGroup != null) {
				foreach (uint member in ParamGroup.MemberList) {
					// Members are stored as numbers, so the key is built again here; member 7
					// becomes "param7". Members with no matching parameter are skipped.
					string key = "param" + member.ToString ();
					if (_htParameters.Contains (key)) {
						CIPParameter param = (CIPParameter)_htParameters [key];
						if (param != null) {
							listParam.Add (param);
						}
					}
				}
			}
			return listParam;
		}

		/// <summary>
		/// Returns the default parameter size of DINT.
		/// </summary>
		/// <param name="stParam">parameter id with prefix "Param"</param>
		/// <param name="uiSize">Size of the parameter</param>
		/// <param name="param">parameter object</param>
		/// <returns>true if valid or false if not</returns>
		public bool GetParamDefaultSize (string stParam, ref uint uiSize, ref CIPParameter param)
		{
			param = GetParam (stParam);
			// Only a decimal default value counts. A hex default or an empty one returns false,
			// and uiSize is then set to 0 by TryParse.
			if (param != null && uint.TryParse (param.stDefault, out uiSize)) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the assembly with the given id.
		/// </summary>
		/// <param name="stAssembly">assembly id</param>
		/// <returns>Assembly object or NULL if Assembly was not found</returns>
		public CIPAssembly GetAssembly (string stAssembly)
		{
			string stKey = stAssembly.ToLowerInvariant ();
			if (stKey.StartsWith ("assem") && _htAssemblies.Contains (stKey)) {
				return (CIPAssembly)_htAssemblies [stKey];
			}
			return null;
		}

		/// <summary>
		/// Returns the configuration assembly.
		/// </summary>
		/// <returns>Assembly object or NULL if Assembly was not found</returns>
		public CIPAssembly GetConfigAssembly ()
		{			
			if (uiCfgAssembly != 0) {
				return GetAssembly ("Assem" + uiCfgAssembly.ToString ());
			}
			return null;
		}

		/// <summary>
		/// Returns the assembly size.
		/// </summary>
		/// <param name="stAssembly">id of the assembly</param>
		/// <param name="uiSize">assembly size</param>
		/// <returns>true if the size information is valid and false if not</returns>
		public bool GetAssemblyDataSize (string stAssembly, ref uint uiSize, bool bReadOnly)
		{
			CIPAssembly objAssembly = GetAssembly (stAssembly);
			if (objAssembly != null) {
				uiSize = objAssembly.uiSize;
				// When the assembly size is not valid, the size is added up from the member
				// parameters, but only if the stored size is 0. If bReadOnly is true, read-only
				// parameters are left out of the sum. For example, sizes 2, 4 and 1 with the 4
				// read-only give 3.
				if (!objAssembly.bSizeValid && objAssembly.AssemblyParameters.Count > 0) {
					//Size of assembly is not specified -> add up the size of all parameters.
					if (uiSize == 0 ) {
						foreach (CIPParameter par in objAssembly.AssemblyParameters) {
							if (!bReadOnly || !par.IsReadonly) {
								uiSize += par.byDataSize;
							}
						}
					}
					// This returns true even when every parameter was left out and the sum is 0.
					return true;
				} else {
					return objAssembly.bSizeValid;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the value of attribute #param_part in the path.
		/// The value might get queried from a parameter with the same name-
		/// or when the parameter has an invalid size, from the assemblies with the same name.
		/// </summary>
		/// <param name="stNumParam">input string a parameter number or the string representation of a number</param>
		/// <param name="numberstyle">number style of the value of stNumParam</param>
		/// <param name="uiValue">value of the parameter</param>
		/// <returns></returns>
		public bool TryParseValue (string stNumParam, NumberStyles numberstyle, ref uint uiValue, bool bReadOnly) {
			CIPParameter param = null;
			return TryParseValue (stNumParam, numberstyle, ref uiValue, ref param, bReadOnly);
		}
		/// <summary>
		/// The argument is read in this order: a number first, then an assembly's data size, then a
		/// parameter's default value. A literal 0 counts as "no value". An assembly match returns
		/// true even when the size is 0, and in that case param stays unset.
		/// </summary>
		public bool TryParseValue (string stNumParam, NumberStyles numberstyle, ref uint uiValue, ref CIPParameter param, bool bReadOnly)
		{
			bool bVarType = false;
			if (stNumParam != string.Empty) {
				if (!uint.TryParse (stNumParam, numberstyle, null, out uiValue)) {
					//no const value -> get value of assembly or parameter
					if (GetAssemblyDataSize (stNumParam, ref uiValue, bReadOnly)) {
						return true;
					} else if (GetParamDefaultSize (stNumParam, ref uiValue, ref param)) {
						bVarType = true;
					}
				} else if (uiValue > 0) {					
					bVarType = true;
				}

			}
			return bVarType;
		}

		public class ConnectionManagerSection
		{
			CIPEDSFile _EDSFile;
			List<EthernetIPConnection> _connectionlist = new List<EthernetIPConnection> ();
			Hashtable _htConnections = new Hashtable ();

			public ConnectionManagerSection (CIPEDSFile EDSFile)
			{
				_EDSFile = EDSFile;
				ReadConnectionManagerSection ();
			}

			private void ReadConnectionManagerSection ()
			{
				IniSection XmlConnectionsSection = _EDSFile._iniFile.Find ("Connection Manager");
				if (XmlConnectionsSection != null) {
					//filter for nodes containing "Connection N"
					for (int i = 0; i < XmlConnectionsSection.GetCount (); i++) {
						IniSectionEntry XmlEntry = XmlConnectionsSection.GetSectionEntry (i + 1);
						string key = XmlEntry.GetKey ();
						if (key.StartsWith ("connection")) {
							//Create connection and parse the connection attributes
							EthernetIPConnection objConnection = new EthernetIPConnection ();
							if (objConnection.ParseConnectionLine (XmlEntry.GetValue (), _EDSFile)) {
								_connectionlist.Add (objConnection);
								// Only connections that parsed successfully are stored. A repeated
								// "connectionN" key throws.
								_htConnections.Add (key, objConnection);
							}
						}
					}
				}
			}

			public List<EthernetIPConnection> GetAllConnections {
				get { return _connectionlist;}
			}
		}

		public class IOInfoSection
		{
			CIPEDSFile _EDSFile;
			List<DeviceNetIOEntry> _InputList = new List<DeviceNetIOEntry> ();
			List<DeviceNetIOEntry> _OuputList = new List<DeviceNetIOEntry> ();
			ushort uiDefaultConnections;
			DeviceNetConnection.ConnectionType eSupportedConnectionTypes;
			Hashtable _htInputEntries = new Hashtable ();
			Hashtable _htOutputEntries = new Hashtable ();
			Hashtable _htConnections = new Hashtable ();

			public IOInfoSection (CIPEDSFile EDSFile)
			{
				_EDSFile = EDSFile;
				ReadIOInfoSection ();
			}

			private void ReadIOInfoSection ()
			{
				IniSection IOInfoSection = _EDSFile._iniFile.Find ("IO_Info");
				if (IOInfoSection != null) {
					for (int i = 0; i < IOInfoSection.GetCount (); i++) {
						IniSectionEntry entry = IOInfoSection.GetSectionEntry (i + 1);
						string key = entry.GetKey ();
						if (key.ToLowerInvariant ().StartsWith ("input")) {
							uint uiCode = 0;
							if (uint.TryParse (key.ToLowerInvariant ().Trim ().Replace ("input", ""), out uiCode)) {
								DeviceNetIOEntry input = new DeviceNetIOEntry ();
								if (input.ParseIOEntryLine (entry.GetValue (), _EDSFile)) {
									// The number in the key is the lookup key: "Input3" is stored
									// under 3. Keys whose suffix is not a number are ignored, and
									// a repeated number throws.
									_htInputEntries.Add (uiCode, input);
									_InputList.Add (input);
								}
							}
						} else if (key.ToLowerInvariant().StartsWith ("output")) {
							uint uiCode = 0;
							if (uint.TryParse (key.ToLowerInvariant ().Trim ().Replace ("output", ""), out uiCode)) {
								DeviceNetIOEntry output = new DeviceNetIOEntry ();
								if (output.ParseIOEntryLine (entry.GetValue (), _EDSFile)) {
									_htOutputEntries.Add (uiCode, output);
									_OuputList.Add (output);
								}
							}
						} else if (key.ToLowerInvariant ().Equals ("default")) {
							string stNumber = entry.GetValue ().Trim().ToLowerInvariant();
							NumberStyles ns;
							if (stNumber.StartsWith("0x")) {
								ns = NumberStyles.HexNumber;
								stNumber = stNumber.Replace ("0x", "");
							} else {
								ns = NumberStyles.Integer;
							}
							// This is a bit mask: 1 polled, 2 strobed, 4 COS, 8 cyclic. For
							// example, 0x5 selects polled and COS. A value that does not parse
							// gives 0, meaning no defaults.
							ushort.TryParse (stNumber, ns, null, out uiDefaultConnections);
						}
					}
					// This is a second pass, so that every I/O entry already exists before any
					// connection line is parsed against this section.
					for (int i = 0; i < IOInfoSection.GetCount (); i++) {
						IniSectionEntry entry = IOInfoSection.GetSectionEntry (i + 1);
						string key = entry.GetKey ();
						if (key.ToLowerInvariant ().Equals ("pollinfo")) {
							DeviceNetConnection conn = new DeviceNetConnection ();
							if (conn.ParseConnectionLine (entry.GetValue (), this)) {
								conn.Type = DeviceNetConnection.ConnectionType.POLLED;
								// Only the first entry of each connection type is kept; later
								// duplicates are parsed and then dropped.
								if (!_htConnections.ContainsKey (DeviceNetConnection.ConnectionType.POLLED)) {
									eSupportedConnectionTypes |= DeviceNetConnection.ConnectionType.POLLED;
									_htConnections.Add (DeviceNetConnection.ConnectionType.POLLED, conn);
								}
							}
						} else if (key.ToLowerInvariant ().Equals ("strobeinfo")) {
							DeviceNetConnection conn = new DeviceNetConnection ();
							if (conn.ParseConnectionLine (entry.GetValue (), this)) {
								conn.Type = DeviceNetConnection.ConnectionType.STROBED;
								if (!_htConnections.ContainsKey (DeviceNetConnection.ConnectionType.STROBED)) {
									eSupportedConnectionTypes |= DeviceNetConnection.ConnectionType.STROBED;
									_htConnections.Add (DeviceNetConnection.ConnectionType.STROBED, conn);
								}
							}
						} else if (key.ToLowerInvariant ().Equals ("cosinfo")) {
							DeviceNetConnection conn = new DeviceNetConnection ();
							if (conn.ParseConnectionLine (entry.GetValue (), this)) {
								conn.Type = DeviceNetConnection.ConnectionType.COS;
								if (!_htConnections.ContainsKey (DeviceNetConnection.ConnectionType.COS)) {
									eSupportedConnectionTypes |= DeviceNetConnection.ConnectionType.COS;
									_htConnections.Add (DeviceNetConnection.ConnectionType.COS, conn);
								}
							}
						} else if (key.ToLowerInvariant ().Equals ("cyclicinfo")) {
							DeviceNetConnection conn = new DeviceNetConnection ();
							if (conn.ParseConnectionLine (entry.GetValue (), this)) {
								conn.Type = DeviceNetConnection.ConnectionType.CYCLIC;
								if (!_htConnections.ContainsKey (DeviceNetConnection.ConnectionType.CYCLIC)) {
									eSupportedConnectionTypes |= DeviceNetConnection.ConnectionType.CYCLIC;
									_htConnections.Add (DeviceNetConnection.ConnectionType.CYCLIC, conn);
								}
							}
						}
					}
				}
			}

			public DeviceNetConnection.ConnectionType SupportedConnectionTypes {
				get { return eSupportedConnectionTypes; }
			}

			public List<DeviceNetConnection> aDefaultConnections {
				get {
					List<DeviceNetConnection> liDefaults = new List<DeviceNetConnection>();
					// A default bit is used only if that connection type was also defined. The
					// list order is fixed: polled, strobed, COS, cyclic.
					if ((uiDefaultConnections & 1) != 0 && _htConnections.ContainsKey(DeviceNetConnection.ConnectionType.POLLED)) {
						liDefaults.Add ((DeviceNetConnection)_htConnections[DeviceNetConnection.ConnectionType.POLLED]);
					}
					if ((uiDefaultConnections & 2) != 0 && _htConnections.ContainsKey(DeviceNetConnection.ConnectionType.STROBED)) {
						liDefaults.Add ((DeviceNetConnection)_htConnections[DeviceNetConnection.ConnectionType.STROBED]);
					}
					if ((uiDefaultConnections & 4) != 0 && _htConnections.ContainsKey(DeviceNetConnection.ConnectionType.COS)) {
						liDefaults.Add ((DeviceNetConnection)_htConnections[DeviceNetConnection.ConnectionType.COS]);
					}
					if ((uiDefaultConnections & 8) != 0 && _htConnections.ContainsKey(DeviceNetConnection.ConnectionType.CYCLIC)) {
						liDefaults.Add ((DeviceNetConnection)_htConnections[DeviceNetConnection.ConnectionType.CYCLIC]);
					}
					return liDefaults;
				}
			}

			public DeviceNetConnection GetConnectionByType(DeviceNetConnection.ConnectionType eType) {
				if (_htConnections.ContainsKey (eType)) {
					return (DeviceNetConnection)_htConnections[eType];
				}
				return null;
			}

			public List<DeviceNetIOEntry> InputList {
				get { return _InputList; }
			}

			public List<DeviceNetIOEntry> OutputList {
				get { return _OuputList; }
			}

			public DeviceNetIOEntry GetInputByKey (uint uiId)
			{
				// Returns null for an unknown id; it does not throw.
				return (DeviceNetIOEntry)_htInputEntries [uiId];
			}

			public List<DeviceNetIOEntry> GetInputsByCompatibilityMask (DeviceNetConnection.ConnectionType eType) {
				List<DeviceNetIOEntry> liRetVal = new List<DeviceNetIOEntry> ();
				foreach (DeviceNetIOEntry entry in _InputList) {
					// An entry is included if any of its compatibility bits overlaps eType.
					if ((entry.eCompatibilityField & eType) != 0) {
						liRetVal.Add (entry);
					}
				}
				return liRetVal;
			}

			public DeviceNetIOEntry GetOutputByKey (uint uiId)
			{
				return (DeviceNetIOEntry)_htOutputEntries [uiId];
			}

			public List<DeviceNetIOEntry> GetOutputsByCompatibilityMask (DeviceNetConnection.ConnectionType eType)
			{
				List<DeviceNetIOEntry> liRetVal = new List<DeviceNetIOEntry> ();
				foreach (DeviceNetIOEntry entry in _OuputList) {
					if ((entry.eCompatibilityField & eType) != 0) {
						liRetVal.Add (entry);
					}
				}
				return liRetVal;
			}
		}

		public class DeviceSection
		{
			ushort _uiVendorCode;
			ushort _uiDeviceType;
			ushort _uiProductCode;
			ushort _uiMajorRevision;
			ushort _uiMinorRevision;
			string _sVendorName;
			string _sProductName;
			string _sDeviceType;
			CIPEDSFile _EDSFile;

			public DeviceSection (CIPEDSFile edsFile) {
				_EDSFile = edsFile;
				_uiVendorCode = 0;
				_uiDeviceType = 0;
				_uiProductCode = 0;
				_uiMajorRevision = 0;
				_uiMinorRevision = 0;
				_sVendorName = string.Empty;
				_sProductName = string.Empty;
				_sDeviceType = string.Empty;
				ReadDeviceSection ();
			}

			private void ReadDeviceSection () {
				IniSection XmlSection = _EDSFile._iniFile.Find ("Device");
				if (XmlSection != null) {
					for (int i = 0; i < XmlSection.GetCount (); i++) {
						IniSectionEntry entry = XmlSection.GetSectionEntry (i + 1);
						string key = entry.GetKey ();
						if (key.StartsWith ("vendcode")) {
							// The cast to ushort keeps only the low 16 bits of the value.
							_uiVendorCode = (ushort)entry.GetValueInt ();
						} else if (key.StartsWith ("vendname")) {
							_sVendorName = entry.GetValue ();
							// Only the surrounding double quotes are removed; whitespace inside
							// the quotes stays.
							_sVendorName = _sVendorName.Trim (new char[] { '\"' });
						} else if (key.StartsWith ("prodtypestr")) {
							_sDeviceType = entry.GetValue ();
							_sDeviceType = _sDeviceType.Trim (new char[] { '\"' });
						} else if (key.StartsWith ("prodtype")) {
							_uiDeviceType = (ushort)entry.GetValueInt ();
						} else if (key.StartsWith ("prodcode")) {
							_uiProductCode = (ushort)entry.GetValueInt ();
						} else if (key.StartsWith ("majrev")) {
							_uiMajorRevision = (ushort)entry.GetValueInt ();
						} else if (key.StartsWith ("minrev")) {
							_uiMinorRevision = (ushort)entry.GetValueInt ();
						} else if (key.StartsWith ("prodname")) {
							_sProductName = entry.GetValue ();
							_sProductName = _sProductName.Trim (new char[] { '\"' });
						}
					}
				}
			}

			public ushort VendorCode {
				get { return _uiVendorCode; }
			}

			public ushort ProductCode {
				get { return _uiProductCode; }
			}

			public ushort DeviceType {
				get { return _uiDeviceType; }
			}

			public ushort MajorRevision {
				get { return _uiMajorRevision; }
			}

			public ushort MinorRevision {
				get { return _uiMinorRevision; }
			}

			public string VendorName {
				get { return _sVendorName; }
			}

			public string ProductName {
				get { return _sProductName; }
			}

			public string DeviceTypeName {
				get { return _sDeviceType; }
			}
		}
	}
	#endregion
}
