using System;
using System.Collections;
using System.Diagnostics;
using System.Text;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Compression.Checksums;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.OnlineCommands;


namespace PELTELOR.ElreVia.ApplicationObject
{
	/// <summary>
	/// One network-variable packet (PDO): collects variables up to a byte limit and emits the init
	/// list for the protocol library's sender or receiver block.
	/// </summary>
	public class NetVarPDO
	{
        /// <summary>
        /// Each value is written as one byte into ComputeCheckSum, so renumbering any member
        /// changes every generated checksum.
        /// </summary>
        private enum TypeClassV23 : byte
        {
            TYPE_BOOL           = 0, 
            TYPE_INT            = 1, 
            TYPE_BYTE           = 2,  
            TYPE_WORD           = 3,  
            TYPE_DINT           = 4,
            TYPE_DWORD          = 5,
            TYPE_REAL           = 6,   
            TYPE_TIME		    = 7,	    /* value in milliseconds  */
            TYPE_STRING         = 8,		/* array of characters    */
            TYPE_ARRAY          = 9,		/* array of datatype      */
            TYPE_ENUM           = 10,	    /* integer type           */
            TYPE_USERDEF        = 11,	    /* USER-TYP               */
            TYPE_BITORBYTE      = 12,	    /* type ANY_BIT           */
            TYPE_POINTER        = 13,	    /* 32bit or 64bit pointer */
            TYPE_SINT           = 14,
            TYPE_USINT          = 15,
            TYPE_UINT           = 16,
            TYPE_UDINT          = 17,
            TYPE_DATE           = 18,
            TYPE_TOD            = 19,
            TYPE_DT             = 20,
            TYPE_VOID           = 21,
            TYPE_LREAL          = 22,
            TYPE_REF            = 23,		// ref variable
            TYPE_SUBRANGE       = 24,
            TYPE_LBITORBYTE     = 25,
            TYPE_LINT           = 26,
            TYPE_ULINT          = 27,
            TYPE_LWORD          = 28,
            MAXNUMTYPES         = 29
        };

		/// <summary>
		/// _nCurrentSize is the sum of the sizes of accepted variables and never exceeds
		/// _nPacketSize; _nItems counts only those accepted variables.
		/// </summary>
		private int _nPacketSize = 0;
		private int _iListIdentifier = 0;
		private int _iSubIndex = 0;
		private int _nCurrentSize = 0;
		private int _iIndexInDataItems = 0;
		private int _nItems = 0;

		private ArrayList _alVars = new ArrayList();

		public NetVarPDO(bool bSend, int iListIdentifier, int iSubIndex, INetVarProperties nwProps, int nPacketSize)
		{
			_iListIdentifier = iListIdentifier;
			_iSubIndex = iSubIndex;
			_nPacketSize = nPacketSize;
		}

		/// <summary>
		/// Returns the variable's byte size when it was added. Returns -1 in two cases: with
		/// stError set when the type is unusable or larger than a whole packet, and with stError
		/// null when the packet is full and the variable was not added.
		/// </summary>
		public int AddVariable(string stVarName, IType type, IPrecompileScope scope, out string stError)
		{
			stError = null;

			if (type == null)
			{
				stError = Helper.I18N("NetVarsError", new object[] { stVarName });
				return -1;
			}

			Debug.Assert(type.Class != TypeClass.C_UserDef && (type.Class != TypeClass.C_Array), "NetVarPdo invalid variable");

			// does type fit in packet?
			int iSize = NetVarLanguageModel.GetTypeSize(type, scope);

			// A size of zero or less means the size of this type cannot be determined for a
			// packet, so it is rejected like a null type.
			if (iSize <= 0)
			{
				stError = Helper.I18N("NetVarsError", new object[] { stVarName });
				return -1;
			}

			// yes, does fit
			if ((_nCurrentSize + iSize) <= _nPacketSize)
			{
				// Example: with packet size 256 and 250 bytes used, a 4-byte variable fits (254)
				// but an 8-byte one (258) does not.
				_alVars.Add(new NetVarVariable(stVarName, type, iSize));
				_nCurrentSize += iSize;
				_nItems++;

				return iSize;
			}
			// no, does not fit due to maximum packet size
			else if (iSize > _nPacketSize)
			{
				// Add value nevertheless to var list, so that number of items reported to 
				// PDO library (which may not be checked for max size) is correct. Return
				// error however.
				_alVars.Add(new NetVarVariable(stVarName, type, iSize));

				stError = Helper.I18N("VariableGreaterThanPacketSizeNotSupported",
											  new object[] { stVarName });

				return -1;
			}
			// no, does fit, but this packet is now done
			else
			{
				// Packet full: the variable is not stored, so the caller has to open the next PDO
				// and add it there.
				return -1;
			}

		}

		public int SubIndex
		{
			get
			{
				return _iSubIndex;
			}
		}

// LISTTABLE NETVARS:
//    ( pPDO_DataItems  := ADR(<list table>[<index>]),     // IN: pointer to NetVar PDO data items (send or receive type)
//      nPDO_DataItems := <num entries>,             // IN: number of NetVar data items in data item array
//      nIndex:=<nIndex>,                                    // IN: list identifier index
//      nSubIndex:=<nSubIndex>,                              // IN: sub index to be generted, must be > 0, generated sub index
//                                                           //     must be specified also in task configuration as watchdog
//                                                           //     object (configuration of the c code to be generated), here: SERVICE_TID
//      bWithChecksum:=<checksum>,                           // IN: TRUE: packet with checksum
//      bByteOrderChecksum:=<byteOrderChecksum>,             // IN: byte order checksum identifier (see IEC-Downloader)
//      bWithAcknowledge:=<acknowledge>,                     // IN: TRUE: packet with acknowledge
//      tiInhibitTime:=(PT :=<InhibitTime>),                 // IN: inhibit time in case of transmission on change
//      tiRepeatTime:=(PT :=REPEATTIME),                     // IN: repeat interval time in case of cyclic transmission
//      xVarEvent := ADR(<expression>)                       // IN: optional for onEvent transmission
//      <attribute name> := <value>,                         // IN: optional attribute specified at declaration of function block "NetVarPDO_Parameter.Tx" / "NetVarPDO_Parameter.Rx"
//      bError => <variable receiving error states>.bError,  // OUT: flag indicates state of diagnosis structure
//      nError => <variable receiving error states>.nError); // OUT: contains error states
		 
		public string GetTxInit(INetVarProperties nwProps, INetVarLibrary netVarLib, ISignature signSendFB, string stVarNameDataItems, string stVarNameDiag, int iIndex)
		{
			// The entries appear in the order of the listing above, and each one ends with ", "
			// except the diagnosis entry, which closes the list.
			StringBuilder sb = new StringBuilder();

			sb.Append("(");

			sb.Append(NetVarProtocol.COMPO_PDATAITEMS + " := ");
			sb.AppendFormat("ADR({0}[{1}]), ", stVarNameDataItems, _iIndexInDataItems);

			sb.Append(NetVarProtocol.COMPO_NDATAITEMS + " := ");
			sb.AppendFormat("{0}, ", _nItems);

			sb.Append(NetVarProtocol.COMPO_NINDEX + " := ");
			sb.AppendFormat("{0}, ", _iListIdentifier);

			sb.Append(NetVarProtocol.COMPO_NSUBINDEX + " := ");
			sb.AppendFormat("{0}, ", _iSubIndex);

			sb.Append(NetVarProtocol.COMPO_BWITHCHECKSUM + " := ");
			// bool.ToString gives "True" or "False"; it is upper-cased to form the TRUE/FALSE
			// literal.
			sb.AppendFormat("{0}, ", nwProps.Checksum.ToString().ToUpperInvariant());

			sb.Append(NetVarProtocol.COMPO_BYCHECKSUM + " := ");
			sb.AppendFormat("{0}, ", ComputeCheckSum());

			sb.Append(NetVarProtocol.COMPO_BWITHACKNOWLEDGE + " := ");
			sb.AppendFormat("{0}, ", nwProps.Acknowledge.ToString().ToUpperInvariant());

			// T#480h stands in for "no inhibit" when transmit-on-change is off; the same value
			// serves as the repeat time when cyclic sending is off.
			string stDuration = "T#480h";
			if (nwProps.TransmitOnChange)
			{
				stDuration = nwProps.MinimumGap;
			}

			sb.Append(NetVarProtocol.COMPO_INHIBITTIMER + " := ");
			sb.AppendFormat("(PT := {0}), ", stDuration);

			stDuration = "T#480h";
			if (nwProps.TransmitCyclic)
			{
				stDuration = nwProps.Interval;
			}

			sb.Append(NetVarProtocol.COMPO_REPEATTIMER + " := ");
			sb.AppendFormat("(PT := {0}), ", stDuration);

			if (nwProps.TransmitOnEvent)
			{
				sb.Append(NetVarProtocol.COMPO_PBEXPRESSION + " := ");
				sb.AppendFormat("ADR({0}), ", nwProps.EventVariable);
			}

			// Only parameters declared on the send block are written. A value set in the
			// properties wins over the library default, and either one is formatted for the
			// parameter's type.
			foreach (INetVarParameter vpara in netVarLib.Parameter)
			{
				if (signSendFB == vpara.Signature)
				{
					string str = string.Empty;

					if (!nwProps.GetParameterValue(vpara.Name, ref str))
					{
						str = vpara.DefaultValue;
					}

					str = NetVarLanguageModel.FormatInitValue(str, vpara.Type);
					sb.AppendFormat("{0} := {1}, ", vpara.VariableName, str);
				}
			}

			sb.Append(NetVarProtocol.COMPO_DIAGNOSISTX + " := ");
			// This entry has no trailing comma, so it has to stay last before the closing
			// parenthesis.
			sb.AppendFormat("ADR({0}[{1}])", stVarNameDiag, iIndex);

			sb.Append(")");

			return sb.ToString();
		}

// LISTTABLE NETVARS:
//    ( pPDO_DataItems  := ADR(<list table>[<index>]),   // IN: pointer to data items (in/out/inout)
//      nPDO_DataItems := <num entries>,             // IN: number of data items in data item array
//      nIndex:=<nIndex>,                                  // IN: list identifier index
//      nSubIndex:=<subindex>,                             // IN: sub index, optional (subindex may be different -> can be
//                                                         //     configured in the BUS configuration specified in this configuration
//                                                         //     as watch dog object
//		bByteOrderChecksum = <byteOrderChecksum>,			// IN: byte order checksum identifier (see IEC-Downloader)
//      tiTimeout := (PT:=(<interval> + <interval>)),      // IN: optional for receive PDOs with repeat time
//      <attribute name> := <value>,                       // IN: optional attribute specified at declaration of function block "NetVarPDO_Parameter.Tx" / "NetVarPDO_Parameter.Rx"
//      bError => <variable receiving error states>.bError,// OUT: flag indicates state of diagnosis structure
//      nError => <variable receiving error states>.nError);// OUT: contains error states

		public string GetRxInit(INetVarProperties nwProps, INetVarLibrary netVarLib, ISignature signReceiveFB, string stVarNameDataItems, string stVarNameDiag, int iIndex)
		{
			// Receive counterpart of GetTxInit: no checksum flag, acknowledge or timers, only a
			// timeout. The diagnosis entry is again last.
			StringBuilder sb = new StringBuilder();

			sb.Append("(");

			sb.Append(NetVarProtocol.COMPO_PDATAITEMS + " := ");
			sb.AppendFormat("ADR({0}[{1}]), ", stVarNameDataItems, _iIndexInDataItems);

			sb.Append(NetVarProtocol.COMPO_NDATAITEMS + " := ");
			sb.AppendFormat("{0}, ", _nItems);

			sb.Append(NetVarProtocol.COMPO_NINDEX + " := ");
			sb.AppendFormat("{0}, ", _iListIdentifier);

			sb.Append(NetVarProtocol.COMPO_NSUBINDEX + " := ");
			sb.AppendFormat("{0}, ", _iSubIndex);

			sb.Append(NetVarProtocol.COMPO_BYCHECKSUM + " := ");
			sb.AppendFormat("{0}, ", ComputeCheckSum());

			// For receive, timeout is used, i.e. timeout generated from cycle time multiplied by 2
			// default is T#0ms
			string stDuration = "T#0ms";
			if (nwProps.TransmitCyclic)
			{
				// The timeout is written as an expression that the target compiler evaluates, e.g.
				// "T#50ms + T#50ms", which is twice the send interval.
				stDuration = nwProps.Interval + " + " + nwProps.Interval;
			}

			sb.Append(NetVarProtocol.COMPO_TIMEOUT + " := ");
			sb.AppendFormat("(PT := {0}), ", stDuration);

			// attributes from pidfile
			foreach (INetVarParameter vpara in netVarLib.Parameter)
			{
				if (signReceiveFB == vpara.Signature)
				{
					string str = string.Empty;

					if (!nwProps.GetParameterValue(vpara.Name, ref str))
					{
						str = vpara.DefaultValue;
					}

					str = NetVarLanguageModel.FormatInitValue(str, vpara.Type);
					sb.AppendFormat("{0} := {1}, ", vpara.VariableName, str);
				}
			}

			sb.Append(NetVarProtocol.COMPO_DIAGNOSISRX + " := ");
			sb.AppendFormat("ADR({0}[{1}])", stVarNameDiag, iIndex);

			sb.Append(")");

			return sb.ToString();
		}

        /// <summary>
        /// Maps the compiler's type classes onto the byte codes used in the checksum; any class not
        /// listed maps to TYPE_BOOL (0).
        /// </summary>
        private static TypeClassV23 GetV32TypeClass(TypeClass tc)
        {
            switch (tc)
            {
                case TypeClass.C_Bool:
                    return TypeClassV23.TYPE_BOOL;
                    
                case TypeClass.C_BitOrByte:
                    return TypeClassV23.TYPE_BITORBYTE;
                    
                case TypeClass.C_Byte:
                    return TypeClassV23.TYPE_BYTE;
                    
                case TypeClass.C_Word:
                    return TypeClassV23.TYPE_WORD;
                    
                case TypeClass.C_DWord:
                    return TypeClassV23.TYPE_DWORD;
                    
                case TypeClass.C_LWord:
                    return TypeClassV23.TYPE_LWORD;
                    
                case TypeClass.C_Sint:
                    return TypeClassV23.TYPE_SINT;
                    
                case TypeClass.C_Int:
                    return TypeClassV23.TYPE_INT;
                    
                case TypeClass.C_DInt:
                    return TypeClassV23.TYPE_DINT;
                    
                case TypeClass.C_LInt:
                    return TypeClassV23.TYPE_LINT;
                    
                case TypeClass.C_Usint:
                    return TypeClassV23.TYPE_USINT;
                    
                case TypeClass.C_Uint:
                    return TypeClassV23.TYPE_UINT;
                    
                case TypeClass.C_UDint:
                    return TypeClassV23.TYPE_UDINT;
                    
                case TypeClass.C_ULint:
                    return TypeClassV23.TYPE_ULINT;
                    
                case TypeClass.C_Real:
                    return TypeClassV23.TYPE_REAL;
                    
                case TypeClass.C_LReal:
                    return TypeClassV23.TYPE_LREAL;
                    
                case TypeClass.C_String:
                    return TypeClassV23.TYPE_STRING;
                    
                case TypeClass.C_Time:
                    return TypeClassV23.TYPE_TIME;
                    
                case TypeClass.C_Date:
                    return TypeClassV23.TYPE_DATE;
                    
                case TypeClass.C_DT:
                    return TypeClassV23.TYPE_DT;
                    
                case TypeClass.C_Tod:
                    return TypeClassV23.TYPE_TOD;
                    
                case TypeClass.C_Pointer:
                    return TypeClassV23.TYPE_POINTER;
                    
                case TypeClass.C_Subrange:
                    return TypeClassV23.TYPE_SUBRANGE;
                    
                case TypeClass.C_Enum:
                    return TypeClassV23.TYPE_ENUM;
                    
                case TypeClass.C_Array:
                    return TypeClassV23.TYPE_ARRAY;
                    
                case TypeClass.C_UserDef:
                    return TypeClassV23.TYPE_USERDEF;
                    
                case TypeClass.C_Void:
                    return TypeClassV23.TYPE_VOID;

                default:
                    return TypeClassV23.TYPE_BOOL;      
            }
        }
		/// <summary>
		/// Takes one type byte per variable, in the order they were added (oversized ones
		/// included), then CRC-32 of those bytes modulo 255, giving 0..254. Example: BOOL, INT,
		/// REAL give the bytes {0, 1, 6}. Sender and receiver must list the variables in the same
		/// order to get equal values.
		/// </summary>
		public byte ComputeCheckSum()
		{
			// ensure same order of code generation as in symbol-marshaller
			byte[] abytes = new byte [_alVars.Count];

			for (int i = 0; i < _alVars.Count; ++i)
			{
				NetVarVariable vnw = _alVars [i] as NetVarVariable;
                abytes[i] = (byte)NetVarPDO.GetV32TypeClass(vnw.VarType.Class);
			}

			Crc32 check = new Crc32();

			check.Update(abytes, 0, _alVars.Count);
			return (byte) (check.Value % 255);
		}

		/// <summary>
		/// Returns the internal list itself, so changes made by callers affect the packet and its
		/// checksum.
		/// </summary>
		public ArrayList Variables
		{
			get
			{
				return _alVars;
			}
		}

		/// <summary>
		/// Position of this packet's first item in the shared data-item array, used as the
		/// ADR(...[index]) in both init lists.
		/// </summary>
		public void SetIndexInDataItems(int iIndex)
		{
			_iIndexInDataItems = iIndex;
		}

		public int PacketSize
		{
			get
			{
				return _nPacketSize;
			}
		}


	}		// class NetVarPDO

	public class NetVarVariable
	{
		private IType _type = null;
		private int _nTypeSize = 0;
		private string _stVarName = string.Empty;

		public NetVarVariable(string stVarName, IType type, int nTypeSize)
		{
			_stVarName = stVarName;
			_type = type;
			_nTypeSize = nTypeSize;
		}

		public string VarName
		{
			get
			{
				return _stVarName;
			}
		}

		public IType VarType
		{
			get
			{
				return _type;
			}
		}

		public int TypeSize
		{
			get
			{
				return _nTypeSize;
			}
		}
	}

}
