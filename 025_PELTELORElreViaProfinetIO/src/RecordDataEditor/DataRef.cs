/*
 * Wraps a GSDML value item reference (ValueRef) or record data reference (DataRef) and derives
 * from its DataType how the value is laid out and edited: numeric or bitfield, string, date or
 * time span, with a .NET TypeCode, byte length, signedness and IEC type class. CreateEnumValues
 * resolves the referenced value item through the GSD profile, converts each assignment's content
 * to the data type and pairs it with its external text. DataRef adds the allowed values parsed
 * from the record reference and keeps only enumeration entries whose key they contain. Each list
 * is built on first use and then kept for the instance's lifetime, as nothing resets it.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    class ValueRef
    {
        internal ValueItemReferenceT valueItemRef;
        /// <summary>
        /// Cache for CreateEnumValues; null until the first call.
        /// </summary>
        List<KeyValuePair<IConvertible, string>> enumValues;

        internal ValueRef(ValueItemReferenceT valueItemRef)
        {
            this.valueItemRef = valueItemRef;
        }

        /// <summary>
        /// Creates an instance of <see cref="ValueRef"/>
        /// </summary>
        internal static ValueRef Create(ValueItemReferenceT valueItemRef)
        {
            ValueRef dataRef = new ValueRef(valueItemRef);
            return dataRef;
        }

        /// <summary>
        /// Gets a list wiht enumerationvalues
        /// </summary>
        public List<KeyValuePair<IConvertible, string>> CreateEnumValues(ISO15745Profile gsd)
        {
            // The gsd argument is only used on the first call; later calls return the cached list
            // whatever profile is passed.
            if (this.enumValues == null)
            {
                this.enumValues = new List<KeyValuePair<IConvertible, string>>();
                if (this.IsNumeric)
                {
                    // Converts assignment content to the TypeCode that GetTypeCode gives for this
                    // DataType.
                    GSDMLValue tc = new GSDMLValue(this.DataType);

                    // Non-numeric types or an empty ValueItemTarget leave the list empty rather
                    // than null.
                    if (!string.IsNullOrEmpty(this.valueItemRef.ValueItemTarget))
                    {
                        ValueItemT vi = gsd.GetValueItem(this.valueItemRef.ValueItemTarget);
                        if (vi.Assignments != null)
                        {
                            foreach (ValueAssignmentsTAssign assign in vi.Assignments)
                            {
                                string text = gsd.GetExternalText(assign.TextId);
                                IConvertible conv = null;
                                // Content that fails to convert is skipped: for Unsigned8 the
                                // content "300" overflows Byte and that entry is left out.
                                if (tc.TryConvertNumber(assign.Content, out conv))
                                {
                                    KeyValuePair<IConvertible, string> enumValue = new KeyValuePair<IConvertible, string>(conv, text);
                                    this.enumValues.Add(enumValue);
                                }
                            }
                        }
                    }
                }
            }
            return this.enumValues;
        }

        internal RefTypeEnumT DataType
        {
            get { return this.valueItemRef.DataType; }
        }

        internal uint ByteOffset
        {
            get { return this.valueItemRef.ByteOffset; }
        }

        /// <summary>
        /// Checks whether type is a bitfield.
        /// <br>The data bit will be picked from the specified byte offset and bit offset in <see cref="ByteOffset"/> and <see cref="BitOffset"/></br>
        /// </summary>
        internal bool IsBitfield
        {
            get
            {
                // Both single bits and bit areas count as bitfields; GetTypeCode reads both as a
                // Byte.
                return this.DataType == RefTypeEnumT.Bit || this.DataType == RefTypeEnumT.BitArea;
            }
        }

        internal int BitOffset
        {
            // Parsed on every access; a missing or non-numeric BitOffset makes int.Parse throw,
            // unlike BitLength below.
            get { return int.Parse(this.valueItemRef.BitOffset); }
        }

        internal int BitLength
        {
            get
            {
                // A missing or unparsable BitLength yields 0 instead of throwing.
                int bitLength = 0;
                if (!string.IsNullOrEmpty(this.valueItemRef.BitLength) &&
                    int.TryParse(this.valueItemRef.BitLength, out bitLength))
                {
                    return bitLength;
                }
                return 0;
            }
        }

        internal bool IsTimeSpan
        {
            get { return this.CheckIsTimeSpan(this.valueItemRef.DataType); }
        }

        internal bool CheckIsTimeSpan(RefTypeEnumT dataType)
        {
            switch (dataType)
            {
                case RefTypeEnumT.TimeDifferencewithdateindication:
                case RefTypeEnumT.TimeDifferencewithoutdateindication:
                case RefTypeEnumT.NetworkTimeDifference:
                    return true;
            }
            return false;
        }

        internal bool IsDate
        {
            get { return this.CheckIsDateTime(this.valueItemRef.DataType); }
        }

        internal bool CheckIsDateTime(RefTypeEnumT dataType)
        {
            switch (dataType)
            {
                case RefTypeEnumT.Date:
                case RefTypeEnumT.TimeOfDaywithdateindication:
                case RefTypeEnumT.TimeOfDaywithoutdateindication:
                case RefTypeEnumT.NetworkTime:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Byte width of a numeric TypeCode, e.g. UInt16 gives 2 and Double gives 8; Object, as
        /// GetTypeCode returns for strings and time types, throws, so callers must pass a numeric
        /// code.
        /// </summary>
        internal static int GetByteLength(TypeCode typeCode)
        {
            switch (typeCode)
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                    return 1;
                case TypeCode.Int16:
                case TypeCode.UInt16:
                    return 2;
                case TypeCode.Int32:
                case TypeCode.UInt32:
                    return 4;
                case TypeCode.Int64:
                case TypeCode.UInt64:
                    return 8;

                case TypeCode.Single:
                    return 4;
                case TypeCode.Double:
                    return 8;
                default:
                    throw new Exception("unhabdled typeCOde");
            }
        }

        internal TypeCode TypeCode
        {
            get
            {
                return ValueRef.GetTypeCode(this.DataType);
            }
        }

        /// <summary>
        /// Bit and BitArea map to Byte like Unsigned8; every type not listed, such as strings,
        /// dates and time differences, maps to Object.
        /// </summary>
        internal static TypeCode GetTypeCode(RefTypeEnumT dataType)
        {
            switch (dataType)
            {
                case RefTypeEnumT.Bit:
                case RefTypeEnumT.BitArea:
                    return TypeCode.Byte;

                case RefTypeEnumT.Integer8:
                    return TypeCode.SByte;
                case RefTypeEnumT.Unsigned8:
                    return TypeCode.Byte;

                case RefTypeEnumT.Integer16:
                    return TypeCode.Int16;
                case RefTypeEnumT.Unsigned16:
                    return TypeCode.UInt16;

                case RefTypeEnumT.Integer32:
                    return TypeCode.Int32;
                case RefTypeEnumT.Unsigned32:
                    return TypeCode.UInt32;

                case RefTypeEnumT.Integer64:
                    return TypeCode.Int64;
                case RefTypeEnumT.Unsigned64:
                    return TypeCode.UInt64;

                case RefTypeEnumT.Float32:
                    return TypeCode.Single;
                case RefTypeEnumT.Float64:
                    return TypeCode.Double;
            }
            return TypeCode.Object;
        }

        internal bool IsSigned
        {
            get { return this.CheckIsSigned(ValueRef.GetTypeCode(this.valueItemRef.DataType)); }
        }

        /// <summary>
        /// Single and Double count as signed, so a float field also accepts a minus sign in the
        /// numeric editor.
        /// </summary>
        private bool CheckIsSigned(TypeCode typeCode)
        {
            switch (typeCode)
            {
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.Single:
                case TypeCode.Double:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True only for Float32 and Float64, via their Single and Double type codes.
        /// </summary>
        internal bool IsFloat
        {
            get
            {
                switch (ValueRef.GetTypeCode(this.valueItemRef.DataType))
                {
                    case TypeCode.Single:
                    case TypeCode.Double:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Checks whether the Data Type is a numeric, like Int, Unsigned, Bit...
        /// </summary>
        internal bool IsNumeric
        {
            get { return this.CheckIsNumeric(this.valueItemRef.DataType); }
        }

        /// <summary>
        /// Checks whether the Data Type is a string, like Visible or Octet string
        /// </summary>
        internal bool IsString
        {
            get
            {
                switch (this.valueItemRef.DataType)
                {
                    case RefTypeEnumT.VisibleString:
                    case RefTypeEnumT.OctetString:
                        return true;
                }
                return false;
            }
        }

        internal bool IsVisibleString
        {
            get { return this.valueItemRef.DataType == RefTypeEnumT.VisibleString; }
        }

        /// <summary>
        /// Only string types report the reference's Length; every other type reports 0.
        /// </summary>
        internal ushort Length
        {
            get
            {
                if (this.IsString)
                {
                    return this.valueItemRef.Length;
                }
                return 0;
            }
        }

        /// <summary>
        /// Lists the same twelve types that GetTypeCode maps to a numeric code.
        /// </summary>
        private bool CheckIsNumeric(RefTypeEnumT RefTypeEnumT)
        {
            switch (this.valueItemRef.DataType)
            {
                case RefTypeEnumT.Bit:
                case RefTypeEnumT.BitArea:
                case RefTypeEnumT.Integer8:
                case RefTypeEnumT.Integer16:
                case RefTypeEnumT.Integer32:
                case RefTypeEnumT.Integer64:
                case RefTypeEnumT.Unsigned8:
                case RefTypeEnumT.Unsigned16:
                case RefTypeEnumT.Unsigned32:
                case RefTypeEnumT.Unsigned64:
                case RefTypeEnumT.Float32:
                case RefTypeEnumT.Float64:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Maps a numeric TypeCode to its IEC type class, e.g. Int32 to DInt and UInt64 to ULInt;
        /// Byte maps to the Byte class, and a non-numeric code throws.
        /// </summary>
        internal static TypeClass GetIECTypeClass(TypeCode typeCode)
        {
            switch (typeCode)
            {
                case TypeCode.Byte:
                    return TypeClass.Byte;
                case TypeCode.SByte:
                    return TypeClass.SInt;
                case TypeCode.Int16:
                    return TypeClass.Int;
                case TypeCode.UInt16:
                    return TypeClass.UInt;
                case TypeCode.Int32:
                    return TypeClass.DInt;
                case TypeCode.UInt32:
                    return TypeClass.UDInt;
                case TypeCode.Int64:
                    return TypeClass.LInt;
                case TypeCode.UInt64:
                    return TypeClass.ULInt;

                case TypeCode.Single:
                    return TypeClass.Real;
                case TypeCode.Double:
                    return TypeClass.LReal;
                default:
                    throw new Exception("no TypeClass");
            }
        }
    }

    /// <summary>
    /// Record data reference that adds allowed-value checks on top of ValueRef.
    /// </summary>
    class DataRef : ValueRef
    {
        internal RecordDataRefT recordDataRef;
        /// <summary>
        /// Cache for AllowedValues; built once, only for numeric types.
        /// </summary>
        ValueList<IConvertible> allowedValues;
        /// <summary>
        /// Separate cache from the base class's list, which holds the unfiltered entries.
        /// </summary>
        List<KeyValuePair<IConvertible, string>> enumValues;

        private DataRef(RecordDataRefT recordDataRef)
            : base(recordDataRef)
        {
            this.recordDataRef = recordDataRef;
        }

        /// <summary>
        /// Creates an instance of <see cref="DataRef"/>
        /// </summary>
        internal static DataRef Create(RecordDataRefT valueItemRef)
        {
            DataRef dataRef = new DataRef(valueItemRef);
            return dataRef;
        }

        /// <summary>
        /// Gets a list that contaisn the allowed values
        /// </summary>
        internal ValueList<IConvertible> AllowedValues
        {
            get
            {
                // Non-numeric types get null, so callers must check IsNumeric before using the
                // list.
                if (this.IsNumeric)
                {
                    if (this.allowedValues == null)
                    {
                        TypeCode tc = ValueRef.GetTypeCode(this.recordDataRef.DataType);
                        // Parses the reference's AllowedValues text into values of the field's
                        // TypeCode, so Contains compares like-typed values.
                        this.allowedValues = ValueList<IConvertible>.Create(this.recordDataRef.AllowedValues, tc);
                    }
                    return this.allowedValues;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets a list wiht enumerationvalues
        /// </summary>
        public new List<KeyValuePair<IConvertible, string>> CreateEnumValues(ISO15745Profile gsd)
        {
            if (this.enumValues == null)
            {
                this.enumValues = new List<KeyValuePair<IConvertible, string>>();

                // The base result is empty for non-numeric types, so the loop body only runs when
                // AllowedValues is non-null.
                foreach (KeyValuePair<IConvertible, string> kvp in base.CreateEnumValues(gsd))
                {
                    // An enumeration key missing from the allowed values is dropped, so the editor
                    // can't offer it.
                    if (this.AllowedValues.Contains(kvp.Key))
                    {
                        this.enumValues.Add(kvp);
                    }
                }
            }
            return this.enumValues;
        }
    }
}
