/*
 * Holds one object dictionary entry as public fields: index, subindex, data type, value, default,
 * limits, access rights and SDO type. Properties translate between the data type text and
 * TypeClass, and between the access enum and its text. Value, default and limit strings are parsed
 * only when asked for, through GetInt or GetUint, which return the caller's default when the text
 * is blank or cannot be converted. The eDataType setter writes both _sDataType and uiBitSize, but
 * assigning sDataType directly leaves uiBitSize as it was. Clone makes a shallow copy, so
 * ReferenceSDO and ExtendedObjectInfo point to the same objects in the original and the clone.
 */
using System;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public class ODObject : ICloneable
    {
        public uint uiLine;
        public uint uiIndex;
        public ushort usSubIndex;
        public uint uiBitSize;
        public string sName;
        public string sGroupName;
        private string _sDataType;
        public string sValue;
        public string sDefault;
        public string sHighLimit;
        public string sLowLimit;
        public string sComment;
        public bool bAbortWhenError;
        public bool bJumpLineWhenError;
        public ODObject ReferenceSDO;
        public uint uiJumpLine;
        public bool bIsMappable;
        public ExtendedObject ExtendedObjectInfo;
        public EdsFiles.AccessType eAccessRights;
        public SDOType eSDOType;

        /// <summary>
        /// A plain pass-through to _sDataType with no validation, and it does not recompute
        /// uiBitSize. Callers that need the bit size kept in step should assign eDataType instead.
        /// </summary>
        public string sDataType
        {
            get
            {
                return _sDataType;
            }
            set
            {
                _sDataType = value;
            }
        }

        /// <summary>
        /// translates the data type name into the type class and back,
        /// setting a type class also sets the bit size
        /// </summary>
        public TypeClass eDataType
        {
            get
            {
                // Names are compared after upper-casing with the invariant culture, so "dint" and
                // "DINT" both give DInt. _sDataType must not be null here; the constructor sets it
                // to an empty string.
                switch (_sDataType.ToUpperInvariant())
                {
                    case "BIT":
                        return TypeClass.Bit;
                    case "SINT":
                        return TypeClass.SInt;
                    case "INT":
                        return TypeClass.Int;
                    case "DINT":
                        return TypeClass.DInt;
                    case "USINT":
                        return TypeClass.USInt;
                    case "UINT":
                        return TypeClass.UInt;
                    case "UDINT":
                        return TypeClass.UDInt;
                    case "REAL":
                        return TypeClass.Real;
                    case "LREAL":
                        return TypeClass.LReal;
                    case "LINT":
                        return TypeClass.LInt;
                    case "LWORD":
                        return TypeClass.LWord;
                    case "ULINT":
                        return TypeClass.ULInt;
                    case "TIME_OF_DAY":
                        return TypeClass.TimeOfDay;
                    default:
                        // Any name that begins with ARRAY, such as "ARRAY[0..3] OF INT", gives
                        // Array. Every other unlisted name gives NamespaceReference.
                        if (_sDataType.ToUpperInvariant().StartsWith("ARRAY"))
                        {
                            return TypeClass.Array;
                        }
                        return TypeClass.NamespaceReference;
                }
            }
            set
            {
                // Each listed type sets both the name and the bit size, for example UDInt gives
                // "UDINT" and 32 bits. Array sets only the name and leaves uiBitSize unchanged.
                // Any TypeClass not listed here, such as NamespaceReference, changes neither
                // field.
                switch (value)
                {
                    case TypeClass.Bit:
                        _sDataType = "BIT";
                        uiBitSize = 1;
                        break;
                    case TypeClass.SInt:
                        _sDataType = "SINT";
                        uiBitSize = 8;
                        break;
                    case TypeClass.Int:
                        _sDataType = "INT";
                        uiBitSize = 16;
                        break;
                    case TypeClass.DInt:
                        _sDataType = "DINT";
                        uiBitSize = 32;
                        break;
                    case TypeClass.USInt:
                        _sDataType = "USINT";
                        uiBitSize = 8;
                        break;
                    case TypeClass.UInt:
                        _sDataType = "UINT";
                        uiBitSize = 16;
                        break;
                    case TypeClass.UDInt:
                        _sDataType = "UDINT";
                        uiBitSize = 32;
                        break;
                    case TypeClass.Real:
                        _sDataType = "REAL";
                        uiBitSize = 32;
                        break;
                    case TypeClass.LReal:
                        _sDataType = "LREAL";
                        uiBitSize = 64;
                        break;
                    case TypeClass.LInt:
                        _sDataType = "LINT";
                        uiBitSize = 64;
                        break;
                    case TypeClass.LWord:
                        _sDataType = "LWORD";
                        uiBitSize = 64;
                        break;
                    case TypeClass.ULInt:
                        _sDataType = "ULINT";
                        uiBitSize = 64;
                        break;
                    case TypeClass.TimeOfDay:
                        _sDataType = "TIME_OF_DAY";
                        uiBitSize = 48;
                        break;
                    case TypeClass.Array:
                        _sDataType = "ARRAY";
                        break;
                }
            }
        }

        public bool IsSignedType
        {
            get
            {
                // Only SInt, Int, DInt and LInt count as signed; Real and LReal are not. Each
                // comparison reads eDataType again, so the string is parsed up to four times.
                if (eDataType == TypeClass.SInt || eDataType == TypeClass.Int ||
                    eDataType == TypeClass.DInt || eDataType == TypeClass.LInt)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// converts an IEC or hex literal into an unsigned value
        /// </summary>
        private static uint GetUint(string s, uint uiDefault)
        {
            // A null, empty or whitespace-only string returns the default without calling the
            // converter. This covers sHighLimit and sLowLimit, which the constructor leaves null.
            if (string.IsNullOrWhiteSpace(s))
            {
                return uiDefault;
            }
            object oValue = null;
            TypeClass eTypeClass = default(TypeClass);
            try
            {
                // The text is upper-cased and every "0X" is replaced with "16#", which turns
                // C-style hex into IEC form. For example, "0x1A" becomes "0X1A" and then "16#1A"
                // before it is parsed.
                APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(s.ToUpperInvariant().Replace("0X", "16#"), out oValue, out eTypeClass);
                // If the parse throws, or Convert.ToUInt32 cannot fit the parsed value into a uint
                // (for example a negative number), the catch returns uiDefault instead.
                return Convert.ToUInt32(oValue);
            }
            catch
            {
                return uiDefault;
            }
        }

        /// <summary>
        /// converts an IEC or hex literal into a signed value
        /// </summary>
        private static int GetInt(string s, int iDefault)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                return iDefault;
            }
            object oValue = null;
            TypeClass eTypeClass = default(TypeClass);
            try
            {
                APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(s.ToUpperInvariant().Replace("0X", "16#"), out oValue, out eTypeClass);
                // This uses the same IEC conversion as GetUint. Values that do not fit into an
                // int, such as 16#FFFFFFFF, throw in Convert.ToInt32 and so fall back to iDefault.
                return Convert.ToInt32(oValue);
            }
            catch
            {
                return iDefault;
            }
        }

        /// <summary>
        /// The value, default, high limit and low limit each have an int and a uint getter. All of
        /// them pass the matching string field to GetInt or GetUint together with the caller's
        /// fallback.
        /// </summary>
        public int GetIntValue(int iDefault)
        {
            return GetInt(sValue, iDefault);
        }

        public uint GetUintValue(uint uiDefault = 0)
        {
            return GetUint(sValue, uiDefault);
        }

        public int GetIntDefaultValue(int iDefault = 0)
        {
            return GetInt(sDefault, iDefault);
        }

        public uint GetUintDefaultValue(uint uiDefault)
        {
            return GetUint(sDefault, uiDefault);
        }

        public int GetIntHighLimit(int iDefault = 0)
        {
            return GetInt(sHighLimit, iDefault);
        }

        public uint GetUintHighLimit(uint uiDefault)
        {
            return GetUint(sHighLimit, uiDefault);
        }

        public int GetIntLowLimit(int iDefault = 0)
        {
            return GetInt(sLowLimit, iDefault);
        }

        public uint GetUintLowLimit(uint uiDefault = 0)
        {
            return GetUint(sLowLimit, uiDefault);
        }

        /// <summary>
        /// True only when ExtendedObjectInfo is set, its ModuleInfo is set, and ModuleInfo holds at
        /// least one entry.
        /// </summary>
        public bool IsExtendedObject
        {
            get
            {
                return ExtendedObjectInfo != null &&
                    ExtendedObjectInfo.ModuleInfo != null &&
                    ExtendedObjectInfo.ModuleInfo.Count > 0;
            }
        }

        public string sAccessType
        {
            get
            {
                // Any access value not listed below is reported as "RO".
                switch (eAccessRights)
                {
                    case EdsFiles.AccessType.CONST:
                        return "CONST";
                    case EdsFiles.AccessType.RO:
                        return "RO";
                    case EdsFiles.AccessType.RW:
                        return "RW";
                    case EdsFiles.AccessType.RWR:
                        return "RWR";
                    case EdsFiles.AccessType.RWW:
                        return "RWW";
                    case EdsFiles.AccessType.WO:
                        return "WO";
                    default:
                        return "RO";
                }
            }
        }

        public bool bReadOnly
        {
            get
            {
                // Only CONST and RO count as read-only. RW, RWR, RWW and WO all make bIsWritable
                // true.
                return eAccessRights == EdsFiles.AccessType.CONST ||
                    eAccessRights == EdsFiles.AccessType.RO;
            }
        }

        public bool bIsWritable
        {
            get
            {
                return !bReadOnly;
            }
        }

        /// <summary>
        /// New objects default to RW access and the MANDATORY SDO type. ImplicitSDOFactory
        /// overrides both, setting RO and IMPLICIT, for the placeholder objects it creates.
        /// </summary>
        public ODObject()
        {
            uiLine = 0;
            uiIndex = 0;
            usSubIndex = 0;
            uiBitSize = 0;
            sName = "";
            sDataType = "";
            sValue = "";
            sDefault = "";
            sComment = "";
            bAbortWhenError = false;
            bJumpLineWhenError = false;
            uiJumpLine = 0;
            eAccessRights = EdsFiles.AccessType.RW;
            bIsMappable = false;
            ExtendedObjectInfo = null;
            eSDOType = SDOType.MANDATORY;
            ReferenceSDO = null;
        }

        /// <summary>
        /// MemberwiseClone copies the value fields, but reference fields still point to the same
        /// objects. Changing ExtendedObjectInfo's contents through the clone therefore also affects
        /// the original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
