using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.ApplicationObject
{
	/// <summary>
	/// class contains all definitions nad objects of NetVars application for a net work protocol
	/// optimize and create the target dependent definitions for an push model protocol
	/// </summary>
	public class NetVarProtocol
	{
		#region COMPO
		/// <summary> IN : PVOID:= 0 ;	(* address of data item *) </summary>
		public static string COMPO_PADDRESS = "pAddress";
		/// <summary> IN : INT := 0;		(* length of data item *) </summary>
		public static string COMPO_NDATALEN= "nDataLen";
		/// <summary> VAR siType : SINT := 0;		(* type of data item *) </summary>
		public static string COMPO_SITYPE = "siType";

		/// <summary> VAR_INPUT InhibitTimer:  TIME := T#5000ms; (* timeout to wait after a frame transmission *) </summary>
		public static string COMPO_INHIBITTIMER = "InhibitTimer";
		/// <summary> VAR_INPUT RepeatTimer:  TIME := T#10000ms; (* timeout to repeat a frame transmission *) </summary>
		public static string COMPO_REPEATTIMER = "RepeatTimer";
		/// <summary> VAR_INPUT pDataItems: PVOID := 0; (* address of data item array *) </summary>
		public static string COMPO_PDATAITEMS = "pDataItems";
		/// <summary> VAR_INPUT nDataItems: INT := 0; (* indicates count of data items in pDataItems *) </summary>
		public static string COMPO_NDATAITEMS = "nDataItems";
		/// <summary> VAR_INPUT bWithChecksum: BOOL := FALSE; (* if checksum is to be included during transmission *) </summary>
		public static string COMPO_BWITHCHECKSUM = "bWithChecksum";
		/// <summary> VAR_INPUT byChecksum: BYTE := 0; (* calculated checksum *) </summary>
		public static string COMPO_BYCHECKSUM = "byChecksum";
		/// <summary> VAR_INPUT bWithAcknowledge:  BOOL := FALSE; (* if remote station acknowledges the frame receipt *) </summary>
		public static string COMPO_BWITHACKNOWLEDGE = "bWithAcknowledge";
		/// <summary>VAR_INPUT pbExpression: POINTER TO BOOL := 0;</summary>
		public static string COMPO_PBEXPRESSION = "pbExpression";
		/// <summary>
		/// These are member names in the library blocks that are checked by FindCompo and used as
		/// the left side of generated init assignments.
		/// </summary>
		public static string COMPO_NINDEX = "nIndex";
		public static string COMPO_NSUBINDEX = "nSubIndex";
		public static string COMPO_DIAGNOSISTX = "pNetVarPDO_Tx_Diagnosis";
        public static string COMPO_DIAGNOSISRX = "pNetVarPDO_Rx_Diagnosis";
        public static string COMPO_BBYTESWAP = "bByteSwap";
        public static string COMPO_TIMEOUT = "TimeOut";

		/// <summary>VAR_INPUT nNetVarPDO_Rx: INT := 0  ;</summary>
		public static string COMPO_NNETVARPDO_RX= "nNetVarPDO_Rx";
		/// <summary>VAR_INPUT nNetVarPDO_Tx: INT := 0  ;</summary>
		public static string COMPO_NNETVARPDO_TX = "nNetVarPDO_Tx";
		/// <summary>VAR_INPUT pNetVarPDO_Rx: PVOID := 0;</summary>
		public static string COMPO_PNETVARPDO_RX= "pNetVarPDO_Rx";
		/// <summary>VAR_INPUT pNetVarPDO_Tx: PVOID := 0;</summary>
		public static string COMPO_PNETVARPDO_TX = "pNetVarPDO_Tx";
		#endregion
        /// <summary>Name of the global variable containing data items</summary>
		private static string	PREFIX_NETVARDATAITEM = "DataItems_";
        /// <summary>Name of the global variable containing tx pdos</summary>
		private static string	PREFIX_NETVARTXPDOS = "TxPDOs_";
        /// <summary>Name of the global variable containing rx pdos</summary>
		private static string	PREFIX_NETVARRXPDOS = "RxPDOs_";
        /// <summary>Name of the global variable containing tx diagnosis data</summary>
		private static string	PREFIX_NETVARTXDIAG = "NetVarTxDiag_";
		/// <summary>Name of the global variable containing rx diagnosis data</summary>
		private static string	PREFIX_NETVARRXDIAG = "NetVarRxDiag_";
		/// <summary>Name of the global variable containing netvar manager data</summary>
		private static string	PREFIX_NETVARMANAGER = "NetVarManager_";

		/// <summary>
		/// The managers are kept in insertion order. That order fixes the layout of every shared
		/// array and the manager index in each instance name.
		/// </summary>
		private string				_stProtocolName	= string.Empty;
		private ArrayList           _alNetVarManager = new ArrayList();
        /// <summary>Target manager interface</summary>
		private INetVarTargetSettings _nwTS = null;
		/// <summary>if on(true) bytes in network variables are swapped </summary>
		private bool _bMotorolaByteOrder = false;
		private INetVarLibrary      _netVarLib = null;

		private int					_nSenderCount		= 0;
		private int					_nReceiverCount		= 0;

        private ISignature          _signNetVarManager  = null;
		private ISignature          _signTxFB  = null;
		private ISignature          _signRxFB  = null;
        private ISignature _signDataItem = null;
        private ISignature _signDiagnosisTx = null;
        private ISignature _signDiagnosisRx = null;

		/// <summary>Constructor</summary>
		/// <param name="stProtocolName">Protocolname like NetVarUpdate</param>
		/// <param name="nwTS">target manager interface</param>
		/// <param name="netVarLib">NetVar lib with FB and DUT's</param>
		/// <param name="bMotorolaByteOrder">true of Motorola byteorder is used</param>
		public NetVarProtocol(string stProtocolName, INetVarTargetSettings nwTS, INetVarLibrary netVarLib, bool bMotorolaByteOrder)
		{
			_stProtocolName	= stProtocolName;
			_nwTS			= nwTS;
			_netVarLib		= netVarLib;
            _bMotorolaByteOrder = bMotorolaByteOrder;
		}
        /// <summary>
		/// Add NetVar User with NetVar properties to this protocol object.
		/// Create a new NetVarManager or use an existing one.
		/// </summary>
        /// <param name="nwObject">NetVar User object (NetVarList or function block (in device))</param>
        /// <param name="stError">Output error message</param>
        /// <returns>true if successful, otherwise false</returns>
        public bool AddObject(NetVarObject nwObject, out string stError)
        {
            // The counters grow before the limit check, so an object that is rejected still
            // counts. Every call is counted, whether it succeeds or not.
            if (nwObject.IsSender)
            {
                _nSenderCount++;
            }
            else
            {
                _nReceiverCount++;
            }

            // Sender and receiver limits apply only when the target settings implement
            // INetVarTargetSetting2. Other targets have no limit.
            if (_nwTS is INetVarTargetSetting2)
            {
                INetVarTargetSetting2 nwTS2 = _nwTS as INetVarTargetSetting2;

                if (_nSenderCount > nwTS2.GetMaxNumSender(_stProtocolName))
                {
                    stError = Helper.I18N("MaxNumOfSenderReached", new object[] {nwTS2.GetMaxNumSender(_stProtocolName)});
                    return false;
                }
                if (_nReceiverCount > nwTS2.GetMaxNumReceiver(_stProtocolName))
                {
                    stError = Helper.I18N("MaxNumOfReceiverReached", new object[] { nwTS2.GetMaxNumReceiver(_stProtocolName) });
                    return false;
                }
            }

            INetVarProperties nwProperties = nwObject.NetVarProperties;

            NetVarManager nwManager = null;
            //search for existing manager
            foreach (NetVarManager nwTmpMan in _alNetVarManager)
            {
                if (nwTmpMan.HasEqualSettings(nwProperties))
                {
                    return nwTmpMan.AddObject(nwObject, out stError);
                }
            }

            //at this point, manager is not found, a new manager is to be inserted
            nwManager = new NetVarManager(nwProperties, _netVarLib, _nwTS);
            // A manager is kept only if its first object was accepted. A failing object therefore
            // leaves no empty manager behind.
            if (!nwManager.AddObject(nwObject, out stError))
            {
                return false;
            }

            _alNetVarManager.Add(nwManager);

            return true;
        }
        /// <summary>
		/// Add cyclic task start code
		/// </summary>
		public void AddTaskStartCode(string stTaskName, ArrayList alStartCode)
		{
			// Code is added for every manager bound to the task, because one task can have several
			// managers with different settings.
			foreach (NetVarManager nwManager in _alNetVarManager)
			{
				if (nwManager.TaskName == stTaskName)
				{
					nwManager.AddTaskStartCode(alStartCode);
				}
			}
		}
		/// <summary>
		/// Add cyclic task end code
		/// </summary>
		public void AddTaskEndCode(string stTaskName, ArrayList alEndCode)
		{
			foreach (NetVarManager nwManager in _alNetVarManager)
			{
				if (nwManager.TaskName == stTaskName)
				{
					nwManager.AddTaskEndCode(alEndCode);
				}
			}
		}

		/// <summary>
		/// add global definitions for netvars
		/// is empty when no management object was found for this protocol
		/// </summary>
		/// <param name="appl">application object</param>
		/// <param name="sbInterface">output string builder global interface parts</param>
		/// <param name="sbErrors">output string builder with error message</param>
		public void AddGlobalDefinitions(ApplicationObject appl, StringBuilder sbInterface, StringBuilder sbErrors)
		{
            sbInterface.Append("\t" + NetVarLanguageModel.GetMessageGuidPragma(appl.MetaObject.ObjectGuid));

			string	stError = string.Empty;
			// Init must succeed before anything else runs, because every later step dereferences
			// the signatures it looks up. On failure the error goes to sbErrors and nothing else
			// is written to the interface.
			if (!Init(appl, out stError))
			{
				sbErrors.Append("\r\n" + NetVarLanguageModel.GetMessageGuidPragma(appl.MetaObject.ObjectGuid));
				sbErrors.Append("\r\n" + NetVarLanguageModel.GetErrorPragma(stError));
				return;
			}
			if (!Check(sbErrors, appl.MetaObject.ObjectGuid))
			{
				return ;
			}

			//add global definitions for pdos and managers
			if ((this.PDOCountSend == 0) && (PDOCountReceive == 0))
			{
				return ;
			}
            
            // The order matters. The data item array must be built first, because it assigns each
            // PDO's index in data items, and the PDO initializers use the data item and diagnosis
            // variable names. The PDO arrays must come before the managers, because they set
            // IndexInTxPDOs and IndexInRxPDOs.
            string stVarDataItems = AddDataItemInit(sbInterface);
            string stVarTxDiag = AddTxDiagnosis(sbInterface);
            string stVarRxDiag = AddRxDiagnosis(sbInterface);

			string stVarNameTxPDOArray = AddTxPDOs(sbInterface, stVarDataItems, stVarTxDiag);
			string stVarNameRxPDOArray = AddRxPDOs(sbInterface, stVarDataItems, stVarRxDiag);
			
			DefineNetVarManager(sbInterface, stVarNameTxPDOArray, stVarNameRxPDOArray);
			return ;
		}
		/// <summary>
		/// get protocol name
		/// </summary>
		public string ProtocolName
		{
			get {return _stProtocolName;}
		}
		/// <summary>
		/// Get count of PDOs to send with this protocol
		/// </summary>
		int PDOCountSend
		{
			get
			{
				int nCount = 0;
				foreach (NetVarManager nwManager in _alNetVarManager)
				{
					nCount += nwManager.PDOCountSend;
				}
				return nCount;
			}
		}
		/// <summary>
		/// Get count of PDOs to receive with this protocol
		/// </summary>
		int PDOCountReceive
		{
			get
			{
				int nCount = 0;
				foreach (NetVarManager nwManager in _alNetVarManager)
				{
					nCount += nwManager.PDOCountReceive;
				}
				return nCount;
			}
		}
		/// <summary>
		/// Find library items
		/// </summary>
		bool Init(ApplicationObject appl, out string stError)
		{
			stError = string.Empty;
			this._signNetVarManager = _netVarLib.FindNetVarManager();
			if (this._signNetVarManager == null)
			{
				stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidNetVarLibrary");
                stError = string.Format(stError, _netVarLib.LibraryName);
				return false;
			}
			this._signTxFB = _netVarLib.FindTxFB();
			if (this._signTxFB == null)
			{
				stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidNetVarLibrary");
				stError = string.Format(stError, _netVarLib.LibraryName);
				return false;
			}
			this._signRxFB	= _netVarLib.FindRxFB();
			if (this._signRxFB == null)
			{
				stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidNetVarLibrary");
				stError = string.Format(stError, _netVarLib.LibraryName);
				return false;
			}
			this._signDataItem = _netVarLib.FindDataItemDUT();
			if (this._signDataItem == null)
			{
				stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidNetVarLibrary");
				stError = string.Format(stError, _netVarLib.LibraryName);
				return false;
			}
            this._signDiagnosisTx = _netVarLib.FindTxDiagnosis();
            if (this._signDiagnosisTx == null)
            {
                stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidNetVarLibrary");
                stError = string.Format(stError, _netVarLib.LibraryName);
                return false;
            }
            this._signDiagnosisRx = _netVarLib.FindRxDiagnosis();
            if (this._signDiagnosisRx == null)
            {
                stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidNetVarLibrary");
                stError = string.Format(stError, _netVarLib.LibraryName);
                return false;
            }
			if (!CheckNetVarManagerFB())
			{
				stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidNetVarLibrary");
				stError = string.Format(stError, _netVarLib.LibraryName);
				return false;
			}
			if (!CheckDataItemDUT())
			{
				stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidNetVarLibrary");
				stError = string.Format(stError, _netVarLib.LibraryName);
				return false;
			}
			if (!CheckTxFB())
			{
				stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidNetVarLibrary");
				stError = string.Format(stError, _netVarLib.LibraryName);
				return false;
			}
			if (!this.CheckRxFB())
			{
				stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidNetVarLibrary");
				stError = string.Format(stError, _netVarLib.LibraryName);
				return false;
			}
			return true;
		}
        /// <summary>
		/// Check byte offsets
		/// </summary>
		/// <param name="sbErrors">output string builder with byte offset errors</param>
		/// <param name="guidApplication">guid of application</param>
		/// <returns>true if successful, otherwise false</returns>
		/// <remarks>
		/// byte offset and list identifier must be unique
		/// </remarks>
		public bool Check(StringBuilder sbErrors, Guid guidApplication)
		{
			// This table holds the unique task ids already seen across all managers of this
			// protocol. The first duplicate stops the check.
			Hashtable hashArrayIds = new Hashtable();

			foreach (NetVarManager manager in _alNetVarManager)
			{
				if (manager.HasUniqueTaskId)
				{
					if (hashArrayIds.ContainsKey(manager.UniqueTaskId))
					{
                        System.Guid guidErrorObject = System.Guid.Empty;

						// The error is attached to the manager's first object when it has one.
						// Otherwise it falls back to the application guid.
						if (manager.NetVarObjects.Count > 0)
						{
							guidErrorObject = ((NetVarObject)manager.NetVarObjects[0]).ObjectGuid;
						}

						string	stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "IdAlreadyUsedInAnotherTask");
						stError = string.Format(stError, manager.UniqueTaskIdMember, manager.UniqueTaskId);

                        sbErrors.Append("\r\n" + NetVarLanguageModel.GetMessageGuidPragma(guidErrorObject == System.Guid.Empty ? guidApplication : guidErrorObject));
                        sbErrors.Append("\r\n" + NetVarLanguageModel.GetErrorPragma(stError));

                        return false;
					}

					hashArrayIds.Add(manager.UniqueTaskId, "");
				}
				ArrayList alPDOLists = null;
                // List identifiers must be unique within one manager, across its send and receive
                // lists together. The dictionary is created fresh for each manager, so the same
                // identifier in different managers is not reported here.
                Dictionary<int, NetVarPDOList> dictPdoListsWithListIdentifiers = new Dictionary<int, NetVarPDOList>();

				//do for Tx and Rx PDOList
				for (int i = 0; i < 2; i++)
				{
					alPDOLists = manager.PDOListSend;
					if (i == 1) alPDOLists = manager.PDOListReceive;

					//search PDO lists
					foreach (NetVarPDOList pdoList in alPDOLists)
					{
						//check ListIdentifier
                        if (dictPdoListsWithListIdentifiers.ContainsKey(pdoList.ListIdentifier))
						{
                            ArrayList alInvolvedObjects = new ArrayList();
                            alInvolvedObjects.AddRange(pdoList.InvolvedObjects);
                            alInvolvedObjects.AddRange(dictPdoListsWithListIdentifiers[pdoList.ListIdentifier].InvolvedObjects);

                            // Both colliding lists report the error on each of their involved
                            // objects, so every affected object shows the message.
                            foreach (NetVarObject netVarObject in alInvolvedObjects)
							{
								string	stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ListIdentifierAlreadyUsed");
								stError = string.Format(stError, pdoList.ListIdentifier);
                                sbErrors.Append("\r\n" + NetVarLanguageModel.GetMessageGuidPragma(netVarObject.ObjectGuid == System.Guid.Empty ? guidApplication : netVarObject.ObjectGuid));
                                sbErrors.Append("\r\n" + NetVarLanguageModel.GetErrorPragma(stError));
							}
							return false;
						}
				        dictPdoListsWithListIdentifiers.Add(pdoList.ListIdentifier, pdoList);

						foreach (NetVarPDO PDO in pdoList.PDOs)
						{
							foreach (NetVarVariable nwVar in PDO.Variables)
							{
								// A variable must fit into a single packet. A type of size zero is
								// reported as an internal error, because the data item length
								// would be meaningless.
								if (nwVar.TypeSize > PDO.PacketSize)
								{
									string	stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DataTypesGreaterThanPacketSizeNotSupported");
                                    sbErrors.Append("\r\n" + NetVarLanguageModel.GetMessageGuidPragma(guidApplication));
                                    sbErrors.Append("\r\n" + NetVarLanguageModel.GetErrorPragma(stError));
									return false;
								}
								if (nwVar.TypeSize == 0)
								{
									string	stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NwVarsInternalError");
                                    sbErrors.Append("\r\n" + NetVarLanguageModel.GetMessageGuidPragma(guidApplication));
                                    sbErrors.Append("\r\n" + NetVarLanguageModel.GetErrorPragma(stError));
									return false;
								}
							}
						}
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Add the complete definition of the data items for one netvar protocol to the interface section and return the variable name
		/// </summary>
		/// <param name="sb">>output data items definitions</param>
		string AddDataItemInit(StringBuilder sb)
		{
			int nCtr = 0;
			StringBuilder sbDataItems = new StringBuilder();

			foreach (NetVarManager nwManager in _alNetVarManager)
			{
				ArrayList alPDOList = null;

				for (int i = 0; i < 2; i++)
				{
					alPDOList = nwManager.PDOListSend;
					if (i == 1) alPDOList = nwManager.PDOListReceive;

					foreach (NetVarPDOList nwPDOList in alPDOList)
					{
						foreach (NetVarPDO nwPDO in nwPDOList.PDOs)
						{
							// Each PDO records the index of its first variable in the shared data
							// item array. The send lists of every manager come first, then the
							// receive lists, in manager order, so this order must match what the
							// PDO init code later uses to address the array.
							nwPDO.SetIndexInDataItems(nCtr);
							foreach (NetVarVariable nwVar in nwPDO.Variables)
							{
								// Entries are separated by a comma and a new line. Only the first
								// entry starts without a comma.
								if (nCtr > 0)
								{
									sbDataItems.Append(", \r\n\t\t");
								}
                                else
                                {
                                    sbDataItems.Append("\r\n\t\t");
                                }
								sbDataItems.AppendFormat("({0} := ADR({1})", COMPO_PADDRESS, nwVar.VarName);
                                if (nwVar.VarType != null)
                                {
                                    int nTypeSize = nwVar.TypeSize;
                                    if (nwVar.VarType.Class == TypeClass.String || nwVar.VarType.Class == TypeClass.WString)
                                    {
                                        // String and WString lengths are emitted as negative
                                        // values, so the data item length carries the string flag
                                        // in its sign. For example, a STRING of size 81 is written
                                        // as nDataLen := -81.
                                        nTypeSize *= -1;
                                    }
                                    sbDataItems.AppendFormat(", {0} := {1}", COMPO_NDATALEN, nTypeSize);
                                }
                                // siType is written only when the library's data item type
                                // declares that member. Older libraries without it still compile.
                                if (_signDataItem[COMPO_SITYPE] != null)
                                {
                                    sbDataItems.AppendFormat(", {0} := {1}", COMPO_SITYPE, (int)nwVar.VarType.Class);
                                }
                                sbDataItems.Append(")");
                                
								nCtr++;
							}
						}
					}
				}
			}

			// The initializer is added only when at least one item exists. Otherwise the array is
			// declared without an initializer.
			if (sbDataItems.Length > 0)
			{
				sbDataItems.Insert(0, " := [");
				sbDataItems.Append("]");
			}

			// The counter now holds the last used index, so the array upper bound is count minus
			// one. With no items it is clamped to 0, giving ARRAY[0..0] with no initializer
			// instead of an invalid ARRAY[0..-1].
			nCtr--;
			if (nCtr < 0)
			{
				nCtr = 0;
			}

			string stArrayDef = PREFIX_NETVARDATAITEM + ProtocolName;
			// Spaces and dots in the protocol name are replaced by underscores, so the result is a
			// valid identifier. For example, "Net Var.1" becomes DataItems_Net_Var_1.
			stArrayDef = stArrayDef.Replace(" ", "_");
			stArrayDef = stArrayDef.Replace(".", "_");

            sb.Append("\t" + NetVarLanguageModel.ATTRIBUTE_INIT_ON_ONLCHANGE + "\r\n");
			sb.Append("\t" + stArrayDef + ": ");
			sb.AppendFormat("ARRAY[0..{0}] OF {1}{2};\r\n", nCtr, _signDataItem.Name, sbDataItems.ToString());

			return stArrayDef;
		}
        /// <summary>
        /// Add the complete definition of the diagnosis data for one netvar protocol to the interface section and return the variable name
        /// </summary>
        /// <param name="sb">>output diagnosis data definitions</param>
        string AddTxDiagnosis(StringBuilder sb)
        {
            string stArrayDef = PREFIX_NETVARTXDIAG + ProtocolName;
            stArrayDef = stArrayDef.Replace(" ", "_");
            stArrayDef = stArrayDef.Replace(".", "_");

            // The diagnosis arrays hold one element per PDO in the protocol, with upper bound
            // count minus one, clamped to 0.
            int nPDOCoundSend = PDOCountSend - 1;
            if (nPDOCoundSend < 0)
            {
                nPDOCoundSend = 0;
            }

            sb.Append("\t" + NetVarLanguageModel.ATTRIBUTE_INIT_ON_ONLCHANGE + "\r\n");
            sb.Append("\t" + stArrayDef + ": ");
			sb.AppendFormat("ARRAY[0..{0}] OF {1};\r\n", nPDOCoundSend, _signDiagnosisTx.Name);

            return stArrayDef;
        }
        /// <summary>
        /// Add the complete definition of the diagnosis data for one netvar protocol to the interface section and return the variable name
        /// </summary>
        /// <param name="sb">>output diagnosis data definitions</param>
        string AddRxDiagnosis(StringBuilder sb)
        {
            string stArrayDef = PREFIX_NETVARRXDIAG + ProtocolName;
            stArrayDef = stArrayDef.Replace(" ", "_");
            stArrayDef = stArrayDef.Replace(".", "_");

            int nPDOCoundReceive = PDOCountReceive - 1;
            if (nPDOCoundReceive < 0)
            {
                nPDOCoundReceive = 0;
            }

            sb.Append("\t" + NetVarLanguageModel.ATTRIBUTE_INIT_ON_ONLCHANGE + "\r\n");
            sb.Append("\t" + stArrayDef + ": ");
            sb.AppendFormat("ARRAY[0..{0}] OF {1};\r\n", nPDOCoundReceive, _signDiagnosisRx.Name);

            return stArrayDef;
        }

		/// <summary>
		/// add the complete definition of the TxPDO's for one netvar protocol to the interface section and return the variable name
		/// </summary>
		/// <param name="sb">output tx pdos definitions</param>
		/// <param name="stVarDataItems">varible name for data items</param>
		/// <param name="stVarDiag">varible name for diagnosis data</param>
		string AddTxPDOs(StringBuilder sb, string stVarDataItems, string stVarDiag)
		{
			int nCtr				= 0;
			StringBuilder sbInits	= new StringBuilder();
			foreach (NetVarManager nwManager in _alNetVarManager)
			{
				// The manager records where its first send PDO sits in the shared Tx array.
				// DefineNetVarManager later takes ADR of that element, so the index must be set
				// before any PDO of this manager is counted.
				nwManager.IndexInTxPDOs = nCtr;
				foreach (NetVarPDOList nwPDOList in nwManager.PDOListSend)
				{
					foreach (NetVarPDO nwPDO in nwPDOList.PDOs)
					{
						if (nCtr > 0)
						{
							sbInits.Append(", \r\n\t\t");
						}
                        else
                        {
                            sbInits.Append("\r\n\t\t");
                        }
						// nCtr is both the array position and the index passed into the PDO's
						// initializer, so the two stay equal.
						sbInits.Append(nwPDO.GetTxInit(nwPDOList.NetVarProperties, _netVarLib, this._signTxFB, stVarDataItems, stVarDiag, nCtr));
						nCtr++;
					}
				}
			}

			string stArrayDef = PREFIX_NETVARTXPDOS + ProtocolName;
			stArrayDef = stArrayDef.Replace(" ", "_");
			stArrayDef = stArrayDef.Replace(".", "_");

			if (sbInits.Length > 0)
			{
				sbInits.Insert(0, " := [");
				sbInits.Append("]");
			}

			nCtr--;
			if (nCtr < 0) {nCtr = 0;}

            sb.Append("\t" + NetVarLanguageModel.ATTRIBUTE_INIT_ON_ONLCHANGE + "\r\n");
			sb.Append("\t" + stArrayDef + ": ");
			sb.AppendFormat("ARRAY[0..{0}] OF {1}{2};\r\n", nCtr, this._signTxFB.Name, sbInits.ToString());

			return stArrayDef;
		}
		/// <summary>
		/// add the complete definition of the RxPDO's for one netvar protocol to the interface section and return the variable name
		/// </summary>
		/// <param name="sb">output rx pdos definitions</param>
		/// <param name="stVarDataItems">varible name for data items</param>
		/// <param name="stVarDiag">varible name for diagnosis data</param>
		string AddRxPDOs(StringBuilder sb, string stVarDataItems, string stVarDiag)
		{
			int nCtr				= 0;
			StringBuilder sbInits	= new StringBuilder();
			foreach (NetVarManager nwManager in _alNetVarManager)
			{
				// Same offset bookkeeping for the shared Rx array. It is read by
				// DefineNetVarManager through IndexInRxPDOs.
				nwManager.IndexInRxPDOs = nCtr;
				foreach (NetVarPDOList nwPDOList in nwManager.PDOListReceive)
				{
					foreach (NetVarPDO nwPDO in nwPDOList.PDOs)
					{
						if (nCtr > 0)
						{
							sbInits.Append(", \r\n\t\t");
						}
                        else
                        {
                            sbInits.Append("\r\n\t\t");
                        }
						sbInits.Append(nwPDO.GetRxInit(nwPDOList.NetVarProperties, _netVarLib, this._signRxFB, stVarDataItems, stVarDiag, nCtr));
						nCtr++;
					}
				}
			}

			string stArrayDef = PREFIX_NETVARRXPDOS + ProtocolName;
			stArrayDef = stArrayDef.Replace(" ", "_");
			stArrayDef = stArrayDef.Replace(".", "_");

			if (sbInits.Length > 0)
			{
				sbInits.Insert(0, " := [");
				sbInits.Append("]");
			}

			nCtr--;
			if (nCtr < 0) {nCtr = 0;}

            sb.Append("\t" + NetVarLanguageModel.ATTRIBUTE_INIT_ON_ONLCHANGE + "\r\n");
			sb.Append("\t" + stArrayDef + ": ");
			sb.AppendFormat("ARRAY[0..{0}] OF {1}{2};\r\n", nCtr, _signRxFB.Name, sbInits.ToString());

			return stArrayDef;
		}
        /// <summary>
		/// Define the managaber functionblocks
		/// </summary>
		/// <param name="sb">output define managers declarations</param>
		/// <param name="stVarNameTxPDOArray">address of tx pdos array</param>
		/// <param name="stVarNameRxPDOArray">address of rx pdos array</param>
		void DefineNetVarManager(StringBuilder sb, string stVarNameTxPDOArray, string stVarNameRxPDOArray)
		{
			for (int i = 0; i < _alNetVarManager.Count; ++i)
			{
				NetVarManager nwManager = _alNetVarManager[i] as NetVarManager;

				// Managers with neither send nor receive PDOs get no instance and no VarNWMan. The
				// loop index i still counts them, so generated names can skip numbers.
				if ((nwManager.PDOCountReceive == 0) && (nwManager.PDOCountSend == 0))
				{
					continue;
				}

				// The index i keeps the names unique when two managers share the same protocol and
				// task name. For example, protocol "UDP" on task "Main" gives
				// NetVarManager_UDP_Main_0.
				string stVarNWMan = PREFIX_NETVARMANAGER + ProtocolName + "_" + nwManager.TaskName + "_" + i;
				stVarNWMan = stVarNWMan.Replace(" ", "_");
				stVarNWMan = stVarNWMan.Replace(".", "_");

                sb.Append("\t" + NetVarLanguageModel.ATTRIBUTE_INIT_ON_ONLCHANGE + "\r\n");
				sb.AppendFormat("\t{0}: {1} := ", stVarNWMan, this._signNetVarManager.Name);
				// nNetVarPDO_Tx is passed as count minus one, the last index in the manager's
				// slice. A manager with no send PDOs therefore gets -1 together with a null
				// pointer.
				sb.AppendFormat("({0} := {1}, ", COMPO_NNETVARPDO_TX, nwManager.PDOCountSend-1);
				if (nwManager.PDOCountSend > 0)
				{
					// The pointer goes to the manager's first element inside the shared
					// protocol-wide array. The manager then works on the range from there up to
					// the count minus one just written.
					sb.AppendFormat("{0} := ADR({1}[{2}]), ", COMPO_PNETVARPDO_TX, stVarNameTxPDOArray, nwManager.IndexInTxPDOs);
				}
				else
				{
					sb.AppendFormat("{0} := 0, ", COMPO_PNETVARPDO_TX);
				}
				sb.AppendFormat("{0} := {1}, ", COMPO_NNETVARPDO_RX, nwManager.PDOCountReceive-1);
				if (nwManager.PDOCountReceive > 0)
				{
				sb.AppendFormat("{0} := ADR({1}[{2}]), ", COMPO_PNETVARPDO_RX, stVarNameRxPDOArray, nwManager.IndexInRxPDOs);
				}
				else
				{
					sb.AppendFormat("{0} := 0, ", COMPO_PNETVARPDO_RX);
				}

				INetVarProperties nwProp = nwManager.NetVarProperties;


				// Only library parameters that belong to the manager function block are written.
				// The object's own value wins, and the library default fills in when the
				// properties do not set one.
				foreach (INetVarParameter par in _netVarLib.Parameter)
				{
					if (this._signNetVarManager == par.Signature)
					{
						string	stValue = string.Empty;
						if (!nwProp.GetParameterValue(par.Name, ref stValue))
						{
							stValue = par.DefaultValue;
						}
						stValue = NetVarLanguageModel.FormatInitValue(stValue, par.Type);
						sb.AppendFormat("{0} := {1}, ", par.VariableName, stValue);
					}
				}

				string	stByteSwap = "FALSE";
				if (_bMotorolaByteOrder)
				{
				    stByteSwap = "TRUE";
				}
                // bByteSwap closes the initializer with ");". It must stay the last member
                // written, so that every earlier member ends with ", ".
                sb.AppendFormat("{0} := {1});\r\n", COMPO_BBYTESWAP, stByteSwap);
				// The instance name is stored on the manager, so task start and end code can refer
				// to it later.
				nwManager.VarNWMan = stVarNWMan;
			}
		}

		/// <summary>
		/// The Tx function block must declare each input that the generated initializers and
		/// manager code assign.
		/// </summary>
		bool CheckTxFB()
		{
			if (!FindCompo(_signTxFB.Inputs, COMPO_NINDEX))
			{
				return false;
			}
			if (!FindCompo(_signTxFB.Inputs, COMPO_NSUBINDEX))
			{
				return false;
			}
			if (!FindCompo(_signTxFB.Inputs, COMPO_INHIBITTIMER))
			{
				return false;
			}
			if (!FindCompo(_signTxFB.Inputs, COMPO_REPEATTIMER))
			{
				return false;
			}
			if (!FindCompo(_signTxFB.Inputs, COMPO_PDATAITEMS))
			{
				return false;
			}
			if (!FindCompo(_signTxFB.Inputs, COMPO_NDATAITEMS))
			{
				return false;
			}
			if (!FindCompo(_signTxFB.Inputs, COMPO_BWITHCHECKSUM))
			{
				return false;
			}
			if (!FindCompo(_signTxFB.Inputs, COMPO_BYCHECKSUM))
			{
				return false;
			}
			if (!FindCompo(_signTxFB.Inputs, COMPO_BWITHACKNOWLEDGE))
			{
				return false;
			}
			if (!FindCompo(_signTxFB.Inputs, COMPO_PBEXPRESSION))
			{
				return false;
			}
			if (!FindCompo(_signTxFB.Inputs, COMPO_DIAGNOSISTX))
			{
				return false;
			}
			return true;
		}
		bool CheckRxFB()
		{
			if (!FindCompo(_signRxFB.Inputs, COMPO_NINDEX))
			{
				return false;
			}
			if (!FindCompo(_signRxFB.Inputs, COMPO_NSUBINDEX))
			{
				return false;
			}
			if (!FindCompo(_signRxFB.Inputs, COMPO_NDATAITEMS))
			{
				return false;
			}
			if (!FindCompo(_signRxFB.Inputs, COMPO_PDATAITEMS))
			{
				return false;
			}
			if (!FindCompo(_signRxFB.Inputs, COMPO_TIMEOUT))
			{
				return false;
			}
			if (!FindCompo(_signRxFB.Inputs, COMPO_BYCHECKSUM))
			{
				return false;
			}
			if (!FindCompo(_signRxFB.Inputs, COMPO_DIAGNOSISRX))
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Only pAddress and nDataLen are required. siType is optional and is checked again when
		/// the data items are written.
		/// </summary>
		bool CheckDataItemDUT()
		{
			if (!FindCompo(_signDataItem.All, COMPO_PADDRESS))
			{
				return false;
			}
			if (!FindCompo(_signDataItem.All, COMPO_NDATALEN))
			{
				return false;
			}
			return true;
		}
        bool CheckNetVarManagerFB()
        {
            if (!FindCompo(_signNetVarManager.Inputs, COMPO_NNETVARPDO_RX))
            {
                return false;
            }
            if (!FindCompo(_signNetVarManager.Inputs, COMPO_PNETVARPDO_RX))
            {
                return false;
            }
            if (!FindCompo(_signNetVarManager.Inputs, COMPO_NNETVARPDO_TX))
            {
                return false;
            }
            if (!FindCompo(_signNetVarManager.Inputs, COMPO_PNETVARPDO_TX))
            {
                return false;
            }
            if (!FindCompo(_signNetVarManager.Inputs, COMPO_BBYTESWAP))
            {
                return false;
            }
            return true;
        }

		/// <summary>
		/// Member names are compared without regard to case, the same way the generated
		/// declarations treat identifiers.
		/// </summary>
		static bool FindCompo(IVariable[] vars, string stCompoName)
		{
			foreach (IVariable par in vars)
			{
				if (par.Name.ToUpperInvariant() == stCompoName.ToUpperInvariant())
				{
					return true;
				}
			}
			return false;
		}
	}
}
