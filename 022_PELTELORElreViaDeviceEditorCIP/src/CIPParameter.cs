/*
 * Holds one parameter from an EDS file. It is filled in one of two ways: ParseParamLine reads a
 * comma-separated Param line (and ParseEnumLine reads its enumeration list), or a GenericParameter
 * overload sets it up as a placeholder. CIPAssembly clones these parameters into an assembly and
 * sets uiOffset and uiBitSize to each member's bit position and width. The numeric CIP type code
 * in usDataType decides the type name, the TypeClass and the signedness. Together with uiOffset
 * and uiBitSize it also decides the DataType used to read and write the value in a byte buffer.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
#region CIP_EDS_Parameter Class

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>
    /// The fields are public and are written directly by the parsers and by CIPAssembly. There is
    /// no constructor beyond the default one, so a GenericParameter overload must be called after
    /// new to initialise a placeholder.
    /// </summary>
    public class CIPParameter
    {
        #region Standard Parameter
        public string stValue = string.Empty;
        public string stComment = string.Empty;
        public string stParameterName = string.Empty;
        /// <summary>
        /// CIPAssembly sets this to true on the BYTE and BIT filler parameters it creates for
        /// member entries that name neither an assembly nor a parameter.
        /// </summary>
        public bool bReadOnly;
        public uint uiLine;
        public bool bJumpLineWhenError;
        public bool bAbortWhenError;
        public uint uiJumpLine;
        #endregion

        #region Internal Parameter
        /// <summary>
        /// Bit position inside the owning assembly. CIPAssembly sets it to the running bit count
        /// before the member, and DataType takes uiOffset % 8 as the first bit within the byte.
        /// </summary>
        public uint uiOffset;
        /// <summary>
        /// Width in bits. ParseParamLine never sets it. The GenericParameter overloads derive it as
        /// byDataSize * 8 unless a width is given, and CIPAssembly overwrites it with the member
        /// size from the assembly line.
        /// </summary>
        public uint uiBitSize;
        #endregion

        #region EDS only Parameter
        public byte byReserved;
        public byte byLinkPathSize;
        public EPath LinkPath;
        public ushort usDescriptor;
        public ushort usDataType;
        public byte byDataSize;
        public string stUnitString = string.Empty;
        public string stHelpString = string.Empty;
        public string stMinimum = string.Empty;
        public string stMaximum = string.Empty;
        public string stDefault = string.Empty;
        /// <summary>
        /// The divider starts at 1 and the other scaling fields at 0. Once ParseParamLine reaches
        /// fields 12 to 15, an empty or unparsable field is set to 0 by TryParse, and this includes
        /// the divider.
        /// </summary>
        public uint uiScalingMultiplier = 0;
        public uint uiScalingDivider = 1;
        public uint uiScalingBase = 0;
        public int iScalingOffset = 0;
        public uint uiMultiplierLink = 0;
        public uint uiDevisorLink = 0;
        public uint uiBaseLink = 0;
        public uint uiOffsetLink = 0;
        public byte byDecimalPrecision = 0;
        /// <summary>
        /// CloneOnlyEDSData assigns this reference rather than copying the list, so a clone and its
        /// original share one list of entries.
        /// </summary>
        public List<EnumType> enumtypelist = new List<EnumType>();
        /// <summary>
        /// ParseParamLine fills this through GetDataType. The GenericParameter overloads take it as
        /// text and leave usDataType untouched, so on a new object GetDataTypeClass gives None.
        /// </summary>
        public string stDatatype = string.Empty;
        #endregion
        
        #region Constructors

        /// <summary>
        /// Sets up a one-byte USINT placeholder with value and default "0", and builds a packed
        /// link path from a fixed EPATH string.
        /// </summary>
        public void GenericParameter()
        {
            stParameterName ="Generic Parameter";
            stDatatype = "USINT";
            byDataSize = 1;
            uiBitSize = byDataSize * 8u; 
            stDefault = "0";
            stValue = "0";
            //default path
            LinkPath = new EPath(EPath.EPathType.PACKED);
            LinkPath.SetEPath("20 01 24 01 30 01", true); // Connection Number = 1
        }

        /// <summary>
        /// Unlike the parameterless overload, this sets no path string on the new packed link path.
        /// </summary>
        public void GenericParameter(string stParameterName, string stDataType, byte byDataSize)
        {
            this.stParameterName = stParameterName;
            this.stDatatype = stDataType;
            this.byDataSize = byDataSize;
            uiBitSize = byDataSize * 8u;
            stDefault = "0";
            stValue = "0";
            LinkPath = new EPath(EPath.EPathType.PACKED);
        }

        /// <summary>
        /// CIPAssembly uses this overload for its one-bit BIT fillers. The explicit bitSize
        /// replaces the byDataSize * 8 set by the three-argument overload.
        /// </summary>
        public void GenericParameter(string parameterName, string dataType, byte dataSize, uint bitSize)
        {
            GenericParameter(parameterName, dataType, dataSize);
            uiBitSize = bitSize;
        }
        #endregion

        #region Clone Methode

        /// <summary>
        /// CIPAssembly calls this on a fresh object before giving the copy its own offset and bit
        /// size, so the EDS parameter it copies from stays unchanged.
        /// </summary>
        public void Clone(CIPParameter original)
        {
            bReadOnly = original.bReadOnly;
            uiLine = original.uiLine;
            bJumpLineWhenError = original.bJumpLineWhenError;
            bAbortWhenError = original.bAbortWhenError;
            uiJumpLine = original.uiJumpLine;
            stValue = original.stValue;
            stComment = original.stComment;
            stParameterName = original.stParameterName;
            uiOffset = original.uiOffset;
            uiBitSize = original.uiBitSize;
            CloneOnlyEDSData(original);
        }

        /// <summary>
        /// The link path is rebuilt as a new packed EPath and cloned, so the copy owns its own
        /// path. When the original has no path, the copy keeps whatever LinkPath it already had.
        /// </summary>
        public void CloneOnlyEDSData(CIPParameter original)
        {
            byReserved = original.byReserved;
            byLinkPathSize = original.byLinkPathSize;
            if (original.LinkPath != null)
            {
                LinkPath = new EPath(EPath.EPathType.PACKED);
                LinkPath.Clone(original.LinkPath);
            }
            usDescriptor = original.usDescriptor;
            usDataType = original.usDataType;
            byDataSize = original.byDataSize;
            stUnitString = original.stUnitString;
            stHelpString = original.stHelpString;
            stMinimum = original.stMinimum;
            stMaximum = original.stMaximum;
            stDefault = original.stDefault;
            uiScalingMultiplier = original.uiScalingMultiplier;
            uiScalingDivider = original.uiScalingDivider;
            uiScalingBase = original.uiScalingBase;
            iScalingOffset = original.iScalingOffset;
            uiMultiplierLink = original.uiMultiplierLink;
            uiDevisorLink = original.uiDevisorLink;
            uiBaseLink = original.uiBaseLink;
            uiOffsetLink = original.uiOffsetLink;
            byDecimalPrecision = original.byDecimalPrecision;
            enumtypelist = original.enumtypelist;
            stDatatype = original.stDatatype;
        }


        #endregion

        #region Parser Methode

        /// <summary>
        /// Reads alternating value and quoted text fields, e.g. 0x01,"On",0x02,"Off" appends
        /// entries 1/On and 2/Off. Existing entries are not cleared.
        /// </summary>
        public void ParseEnumLine(string stLine)
        {
            string[] stList = CIPHelper.SplitLine(stLine);
            if (stList.Length > 0)
            {
                for (int i = 0; i < stList.Length; i = i + 2)
                {
                    EnumType enumtype = new EnumType();
                    NumberStyles style = NumberStyles.Number;
                    // The 0x prefix is stripped because NumberStyles.HexNumber does not accept the
                    // prefix itself.
                    if (stList[i].ToLowerInvariant().StartsWith("0x"))
                    {
                        style = NumberStyles.HexNumber;
                        stList[i] = stList[i].ToLowerInvariant().Replace("0x", "");
                    }
                    // A value that does not parse leaves usEnumValue at 0, but the entry is still
                    // added with its text.
                    UInt16.TryParse(stList[i], style, null, out enumtype.usEnumValue);
                    enumtype.stEnumString = stList[i + 1].Replace("\"", "").Trim();
                    enumtypelist.Add(enumtype);
                }
            }
           
        }



        /// <summary>
        /// Assigns the split fields by position: 0 reserved, 1 link path size, 2 link path, 3
        /// descriptor, 4 type code, 5 data size, 6 name, 7 unit, 8 help, 9 to 11 minimum, maximum
        /// and default, 12 to 15 scaling, 16 to 19 scaling links, 20 decimal precision. Later
        /// fields are ignored. It returns false only when the split gives no fields, even if some
        /// fields failed to parse.
        /// </summary>
        public bool ParseParamLine(string stLine)
        {
            string[] stList = CIPHelper.SplitLine(stLine);

            int i = 0;
            NumberStyles style = NumberStyles.None;
            foreach (string sttmp in stList)
            {
                // The trimmed, lowercased copy is used only for number parsing. Text fields take
                // the raw split value with quotes removed.
                string current = sttmp.Trim().ToLowerInvariant();
                if (current.StartsWith("0x"))
                {
                    style = NumberStyles.HexNumber;
                    current = current.Replace("0x", "");
                }
                else
                {
                    style = NumberStyles.Integer;
                }

                switch (i)
                {
                    case 0:
                        Byte.TryParse(current, style, null, out byReserved);
                        break;
                    case 1:
                        Byte.TryParse(current, style, null, out byLinkPathSize);
                        break;
                    case 2:
                        LinkPath = new EPath();
                        LinkPath.SetEPath(sttmp.Replace("\"", ""), true);
                        break;
                    case 3:
                        UInt16.TryParse(current, style, null, out usDescriptor);
                        break;
                    case 4:
                        UInt16.TryParse(current, style, null, out usDataType);
                        // The name is looked up as soon as the code is read, so an unknown or
                        // unparsable code leaves stDatatype empty.
                        stDatatype = GetDataType(usDataType);
                        break;
                    case 5:
                        Byte.TryParse(current, style, null, out byDataSize);
                        break;
                    case 6:
                        stParameterName = sttmp.Replace("\"", "");
                        break;
                    case 7:
                        stUnitString = sttmp.Replace("\"", "");
                        break;
                    case 8:
                        stHelpString = sttmp.Replace("\"", "");
                        break;
                    case 9:
                        // Limits and default stay as text, with 0x rewritten to the IEC 16#
                        // prefix; for example 0x1F becomes 16#1f.
                        stMinimum = sttmp.Trim().ToLowerInvariant().Replace("0x", "16#");
                        break;
                    case 10:
                        stMaximum = sttmp.Trim().ToLowerInvariant().Replace("0x", "16#");
                        break;
                    case 11:
                        stDefault = sttmp.Trim().ToLowerInvariant().Replace("0x", "16#");
                        break;
                    case 12:
                        UInt32.TryParse(current, style, null, out uiScalingMultiplier);
                        break;
                    case 13:
                        UInt32.TryParse(current, style, null, out uiScalingDivider);
                        break;
                    case 14:
                        UInt32.TryParse(current, style, null, out uiScalingBase);
                        break;
                    case 15:
                        // The only signed scaling field. A hex value parses as two's complement,
                        // so 0xFFFFFFFB gives -5.
                        Int32.TryParse(current, style, null, out iScalingOffset);
                        break;
                    case 16:
                        UInt32.TryParse(current, style, null, out uiMultiplierLink);
                        break;

                    case 17:
                        UInt32.TryParse(current, style, null, out uiDevisorLink);
                        break;

                    case 18:
                        UInt32.TryParse(current, style, null, out uiBaseLink);
                        break;

                    case 19:
                        UInt32.TryParse(current, style, null, out uiOffsetLink);
                        break;

                    case 20:
                        Byte.TryParse(current, style, null, out byDecimalPrecision);
                        break;

                    default:
                        break;
                }
                i++;

            }
            if (stList.Length != 0)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Codes outside the listed ones give an empty string.
        /// </summary>
        private string GetDataType(ushort usDataType)
        {
            switch (usDataType)
            {
                case 0xC1:
                    return "BOOL";
                case 0xC2:
                    return "SINT";
                case 0xC3:
                    return "INT"; 
                case 0xC4:
                    return "DINT";
                case 0xC5:
                    return "LINT";
                case 0xC6:
                    return "USINT";
                case 0xC7:
                    return "UINT";
                case 0xC8:
                    return "UDINT";
                case 0xC9:
                    return "ULINT";
                case 0xCA:
                    return "REAL";
                case 0xCB:
                    return "LREAL";
                case 0xD0:
                    return "STRING";
				case 0xD1:
					return "BYTE";
				case 0xD2:
					return "WORD";
				case 0xD3:
					return "DWORD";
				case 0xD4:
					return "LWORD";
                case 0xD5:  // WSTRING
                    return "WSTRING";

                default:
                    return string.Empty;
            }
        }

        #endregion

        public TypeClass GetDataTypeClass
        {
            get
            {
                switch (usDataType)
                {
                    case 0xC1:
                        return TypeClass.Bool;
                    case 0xC2:
                        return TypeClass.SInt;
                    case 0xC3:
                        return TypeClass.Int;
                    case 0xC4:
                        return TypeClass.DInt;
                    case 0xC5:
                        return TypeClass.LInt;
                    case 0xC6:
                        return TypeClass.USInt;
                    case 0xC7:
                        return TypeClass.UInt;
                    case 0xC8:
                        return TypeClass.UDInt;
                    case 0xC9:
                        return TypeClass.ULInt;
                    case 0xCA:
                        return TypeClass.Real;
                    case 0xCB:
                        return TypeClass.LReal;
                    case 0xD0:
                        return TypeClass.String;
                    case 0xD1:
                        return TypeClass.Byte;
                    case 0xD2:
                        return TypeClass.Word;
                    case 0xD3:
                        return TypeClass.DWord;
                    case 0xD4:
                        return TypeClass.LWord;
                    case 0xD5:  // WSTRING
                        return TypeClass.WString;

                    default:
                        return TypeClass.None;
                }
            }
        }

        /// <summary>
        /// SINT to LINT and the two floating point codes count as signed. BOOL, the unsigned,
        /// bit-string and string codes, and any unknown code count as unsigned.
        /// </summary>
        public bool IsSignedTypeClass
        {
            get
            {
                switch (usDataType)
                {
                    case 0xC1:
                    case 0xC6:
                    case 0xC7:
                    case 0xC8:
                    case 0xC9:
                    case 0xD1://BYTE
                    case 0xD2://WORD
                    case 0xD3://DWORD
                    case 0xD4://LWORD
                    case 0xD5:// WSTRING
                        return false;
                    case 0xC2:
                    case 0xC3:
                    case 0xC4:
                    case 0xC5:
                    case 0xCA:
                    case 0xCB:
                        return true;

                    default: 
                        return false;
                }
            }
        }

        /// <summary>
        /// Builds the descriptor PrmDataUtil uses to read or write this parameter. BOOL, and any
        /// width that is not a multiple of 8, becomes a bitfield inside one byte. Other widths
        /// become a byte-aligned value of byDataSize bytes. For uiOffset 13 and uiBitSize 3 the
        /// bitfield covers bits 5 to 7.
        /// </summary>
        public DataType DataType
        {
            get
            {
                DataType dType;

                byte byFirstBit = (byte)( uiOffset % 8); // bit offset in first byte

                TypeClass tcDataType = this.GetDataTypeClass;
                if(TypeClass.Bool == tcDataType)
                {
                    dType = new DataType(byFirstBit, byFirstBit + (int) this.uiBitSize - 1);
                }
                else if(0 == uiBitSize % 8) // a multiple of 8 bits -> byte alignment
                {
                    // The byte count comes from byDataSize, not from uiBitSize, and the type name
                    // is left empty.
                    dType = new DataType("", byDataSize, this.IsSignedTypeClass);
                }
                else
                {
                    dType = new DataType(byFirstBit, byFirstBit + (int) this.uiBitSize - 1);
                }
                
                return dType;
            }
        }

        /// <summary>
        /// Each property tests one bit of the descriptor read from field 3, from bit 0 (settable
        /// path) to bit 8 (enumerations and values together).
        /// </summary>
        public bool SupportSettablePath { get { return ((usDescriptor & 0x01) == 0) ? false : true; } }
        public bool SupportEnums { get { return ((usDescriptor & 0x02) == 0) ? false : true; } }
        public bool SupportScaling { get { return ((usDescriptor & 0x04) == 0) ? false : true; } }
        public bool SupportScalingLinks { get { return ((usDescriptor & 0x08) == 0) ? false : true; } }
        public bool IsReadonly { get { return ((usDescriptor & 0x10) == 0) ? false : true; } }
        public bool IsMonitor { get { return ((usDescriptor & 0x20) == 0) ? false : true; } }
        public bool SupportExtendedScaling { get { return ((usDescriptor & 0x40) == 0) ? false : true; } }
        public bool SupportNonConsecutiveEnums { get { return ((usDescriptor & 0x80) == 0) ? false : true; } }
        public bool AllowEnumersAndValues { get { return ((usDescriptor & 0x100) == 0) ? false : true; } }

    }

}
#endregion
