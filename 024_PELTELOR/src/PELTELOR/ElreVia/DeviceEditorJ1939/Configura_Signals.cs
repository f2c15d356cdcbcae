/*
 * Holds the editable settings of a J1939 signal, shows them in a property list that is built on
 * first use, and works out the IEC data type that the signal's I/O channel should be mapped to.
 * ConfigSignal keeps two copies of each value in step. Its overriding setters push changes into
 * the property list once that list exists, and PropertyList_PropertyValueChanged writes grid edits
 * back into the base fields. Edits that can change the mapping type recompute the read-only IEC
 * type cell through IOChannelDataType. VariableMappingInfo and VariableMapping take a tree-shaped
 * snapshot of an I/O channel's variable mappings, which RestoreMappings can later write back onto
 * a parameter.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// A signal that is part of a ConfigParameterGroup
    /// </summary>
    [Serializable]
    public class ConfigSignal : Signal
    {
        /// <summary>
        /// Stays null until PropertyList is first read. The overriding setters check for null so
        /// they only update the grid once it exists.
        /// </summary>
        private PropertyContainer _PropertyList;

        /// <summary>
        /// When false, the signal is mapped raw as bits or bytes. When true, the conversion entries
        /// become editable and IOChannelDataType picks a numeric type. The Signal-copying
        /// constructor does not set it, so a new signal starts with false.
        /// </summary>
        public bool bEnableConversion;
        /// <summary>
        /// Zero means no channel is recorded, and ReadCurrentMapping then does nothing.
        /// </summary>
        public long lCurIOChannelID; ///> the I/O channel parameter that the mapping of this signal is based on
       
        /// <summary>
        /// The property list that is displayed in the GUI.
        /// </summary>
        public PropertyContainer PropertyList
        {
            get
            {
                // InitializeProperties assigns _PropertyList before it adds entries, so its own
                // reads of PropertyList see a non-null field and do not call it again.
                if (_PropertyList == null)
                    InitializeProperties();

                return _PropertyList;
            }
        }

        //contains Variable Mapping
        public VariableMappingInfo Mapping;
        
        /// <summary>
        /// Keys of the entries in the property list. The change handler switches on them, and
        /// SignalMultiSelectGroup indexes each signal's list with its own constant of the same
        /// value 9 for ENABLECONV_ID. The numbers must therefore stay unique and in step across
        /// both classes.
        /// </summary>
        public const uint SPN_ID = 0;
        public const uint NAME_ID = 1;
        public const uint BITSIZE_ID = 2;
        public const uint BITPOSITION_ID = 3;
        public const uint BYTEPOSITION_ID = 4;
        public const uint BYTEORDER_ID = 5;
        public const uint UNIT_ID = 6;
        public const uint SCALING_ID = 7;
        public const uint OFFSET_ID = 8;
        public const uint ENABLECONV_ID = 9;
        public const uint MINVAL_ID = 10;
        public const uint MAXVAL_ID = 11;
        public const uint DESCRIPTION_ID = 12;
        public const uint DATATYPE_ID = 13;
        public const uint IECTYPE_ID = 14;

        /// <summary>
        /// Leaves every field at its default, with conversion off, channel ID 0 and no Mapping.
        /// </summary>
        public ConfigSignal()
        {
        }

        /// <summary>
        /// Copies the base signal's values one by one through the overriding setters. In a new
        /// object _PropertyList is still null, so only the base values are set. Conversion flag,
        /// channel ID and Mapping keep their defaults.
        /// </summary>
        public ConfigSignal(Signal signal)
        {
            this.uiSPN = signal.uiSPN;
            this.sName = signal.sName;
            this.usBitSize = signal.usBitSize;
            this.Link = signal.Link;
            this.bBigEndian = signal.bBigEndian;
            this.eDatatype = signal.eDatatype;
            this.sDescription = signal.sDescription;
            this.dMax = signal.dMax;
            this.dMin = signal.dMin;
            this.dOffset = signal.dOffset;
            this.dScaling = signal.dScaling;
            this.sUnit = signal.sUnit;
        }


        #region ProperyGrid Configuration and Update Handlers

        /// <summary>
        /// Initializes the PropertyContainer-Object
        /// </summary>
        private void InitializeProperties()
        {
            // The handler is attached before any entry is added, and each entry is seeded from the
            // current field values, so the grid starts out matching the signal.
            _PropertyList = new PropertyContainer();
            this._PropertyList.PropertyValueChanged += new PropertyValueChangedHandler(PropertyList_PropertyValueChanged);

            //SPN
            GenericCustomProperty customProperty = new GenericCustomProperty(SPN_ID, Strings.SPN, Strings.SPNDescription, Strings.GeneralCategory, this.uiSPN, typeof(UInt32));
            // The grid accepts SPN values from 0 to Int32.MaxValue, although the stored type is
            // UInt32.
            customProperty.SetRange(0, Int32.MaxValue);
            this.PropertyList.Add(customProperty);

            //Name
            StringCustomProperty propertyString = new StringCustomProperty(NAME_ID, Strings.Name, Strings.SignalNameDescription, Strings.GeneralCategory, this.sName);
            this.PropertyList.Add(propertyString);
            
            //Description
            propertyString = new StringCustomProperty(DESCRIPTION_ID, Strings.Description, Strings.DescriptionDescription, Strings.GeneralCategory, this.sDescription);
            propertyString.MultLineEditor = true;
            this.PropertyList.Add(propertyString);

            //Length
            customProperty = new GenericCustomProperty(BITSIZE_ID, Strings.LengthBits, Strings.BitSizeDescription, Strings.GeneralCategory, this.usBitSize, typeof(UInt16));
            // The grid limits the bit size to 1..14280. A size above 64 also locks the conversion
            // switch, both below and in the change handler.
            customProperty.SetRange(1, 14280);
            this.PropertyList.Add(customProperty);

            //Byte Position
            customProperty = new GenericCustomProperty(BYTEPOSITION_ID, Strings.BytePosition, Strings.BytePositionDescription, Strings.GeneralCategory, this.BytePosition, typeof(UInt32));
            // Byte and bit position are two views of the single Link.usBitPos value. Editing one
            // keeps the other, as BytePosition and BitPosition show.
            customProperty.SetRange(0, 1784);
            this.PropertyList.Add(customProperty);            

            //Bit Position
            customProperty = new GenericCustomProperty(BITPOSITION_ID, Strings.BitPosition, Strings.BitPositionDescription, Strings.GeneralCategory, this.BitPosition, typeof(Byte));
            // A bit index inside one byte. Values above 7 would spill into the next byte through
            // the BitPosition setter.
            customProperty.SetRange(0, 7);
            this.PropertyList.Add(customProperty);




            //CATEGORY CONVERSION

            //EnableConversion
            propertyString = new StringCustomProperty(ENABLECONV_ID, Strings.EnableConv, Strings.EnableConvDescription, Strings.ConversionCategory, this.bEnableConversion.ToString());
            // The choices are the literal strings True and False because the handler reads the
            // choice back with Boolean.Parse.
            propertyString.SetDropDownStyle(new string[] { "True", "False" }, false);
            // Conversion is unavailable for signals longer than 64 bits, which matches the empty
            // result IOChannelDataType gives in that case.
            if (this._usBitSize > 64)
                propertyString.IsReadOnly = true;
            this.PropertyList.Add(propertyString);

            //Data Type
            propertyString = new StringCustomProperty(DATATYPE_ID, Strings.DataType, Strings.DataTypeDecription, Strings.ConversionCategory, DatatypeText(this.eDatatype));
            propertyString.SetDropDownStyle(new string[] { Strings.Unsigned, Strings.Signed, Strings.Float, Strings.Double }, false);
            // Seven conversion entries start read-only unless conversion is on: data type, byte
            // order, scaling, offset, min, max and unit. The ENABLECONV_ID branch of the handler
            // toggles exactly these seven.
            propertyString.IsReadOnly = !bEnableConversion;
            this.PropertyList.Add(propertyString);

            //Byte Order
            propertyString = new StringCustomProperty(BYTEORDER_ID, Strings.ByteOrder, Strings.ByteOrderDescription, Strings.ConversionCategory, this.bBigEndian ? Strings.ByteOrderBigEnd : Strings.ByteOrderLittleEnd);
            propertyString.SetDropDownStyle(new string[] { Strings.ByteOrderLittleEnd, Strings.ByteOrderBigEnd }, false);
            propertyString.IsReadOnly = !bEnableConversion;
            this.PropertyList.Add(propertyString);

            //Scaling
            customProperty = new GenericCustomProperty(SCALING_ID, Strings.Scaling, Strings.ScalingDescription, Strings.ConversionCategory, this.dScaling, typeof(Double));
            customProperty.IsReadOnly = !bEnableConversion;
            this.PropertyList.Add(customProperty);

            //Offset
            customProperty = new GenericCustomProperty(OFFSET_ID, Strings.Offset, Strings.OffsetDescription, Strings.ConversionCategory, this.dOffset, typeof(Double));
            customProperty.IsReadOnly = !bEnableConversion;
            this.PropertyList.Add(customProperty);

            //MinValue
            customProperty = new GenericCustomProperty(MINVAL_ID, Strings.MinValue, Strings.MinValueDescription, Strings.ConversionCategory, this.dMin, typeof(Double));
            customProperty.IsReadOnly = !bEnableConversion;
            this.PropertyList.Add(customProperty);
            
            //MaxValue
            customProperty = new GenericCustomProperty(MAXVAL_ID, Strings.MaxValue, Strings.MaxValueDescription, Strings.ConversionCategory, this.dMax, typeof(Double));
            customProperty.IsReadOnly = !bEnableConversion;
            this.PropertyList.Add(customProperty);

            //Unit
            propertyString = new StringCustomProperty(UNIT_ID, Strings.Unit, Strings.UnitDescription, Strings.ConversionCategory, this.sUnit);
            propertyString.IsReadOnly = !bEnableConversion;
            this.PropertyList.Add(propertyString);
            
            //IEC Type
            propertyString = new StringCustomProperty(IECTYPE_ID, Strings.IECDataType, Strings.IECDataTypeDescription, Strings.ConversionCategory, this.IECDatatypeDisplayString);
            // The IEC type is display only. UpdateIECDatatypeProperty recomputes it after each
            // edit that can change the mapping type.
            propertyString.IsReadOnly = true;
            this.PropertyList.Add(propertyString);
        }

        /// <summary>
        /// Updates one of the base members and the corresponding property in the list
        /// </summary>
        public override uint uiSPN
        {
            get { return base.uiSPN; }
            set
            {
                // Before the list is built there is nothing to update, because
                // InitializeProperties reads the base values when it runs. The same pattern
                // repeats in each setter below.
                if (this._PropertyList != null)
                {
                    _PropertyList[SPN_ID].Value = value;
                }
                base.uiSPN = value;
            }
        }

        /// <summary>
        /// Updates one of the base members and the corresponding property in the list
        /// </summary>
        public override string sName
        {
            get { return base.sName; }
            set
            {
                if (this._PropertyList != null)
                {
                    _PropertyList[NAME_ID].Value = value;
                }
                base.sName = value;
            }
        }

        /// <summary>
        /// Updates one of the base members and the corresponding property in the list
        /// </summary>
        public override string sDescription
        {
            get { return base.sDescription; }
            set
            {
                if (this._PropertyList != null)
                {
                    _PropertyList[DESCRIPTION_ID].Value = value;
                }
                base.sDescription = value;
            }
        }


        /// <summary>
        /// Updates one of the base members and the corresponding property in the list
        /// </summary>
        public override string sUnit
        {
            get { return base.sUnit; }
            set
            {
                if (this._PropertyList != null)
                {
                    _PropertyList[UNIT_ID].Value = value;
                }
                base.sUnit = value;
            }
        }

        /// <summary>
        /// Updates one of the base members and the corresponding property in the list
        /// </summary>
        public override double dMin
        {
            get { return base.dMin; }
            set
            {
                if (this._PropertyList != null)
                {
                    _PropertyList[MINVAL_ID].Value = value;
                }
                base.dMin = value;
            }
        }

        /// <summary>
        /// Updates one of the base members and the corresponding property in the list
        /// </summary>
        public override double dMax
        {
            get { return base.dMax; }
            set
            {
                if (this._PropertyList != null)
                {
                    _PropertyList[MAXVAL_ID].Value = value;
                }
                base.dMax = value;
            }
        }

        /// <summary>
        /// Updates one of the base members and the corresponding property in the list
        /// </summary>
        public override ushort usBitSize
        {
            get { return base.usBitSize; }
            set
            {
                if (this._PropertyList != null)
                {
                    _PropertyList[BITSIZE_ID].Value = value;
                }
                base.usBitSize = value;
            }
        }

        /// <summary>
        /// Updates one of the base members and the corresponding property in the list
        /// </summary>
        public override double dOffset
        {
            get { return base.dOffset; }
            set
            {
                if (this._PropertyList != null)
                {
                    _PropertyList[OFFSET_ID].Value = value;
                }
                base.dOffset = value;
            }
        }

        /// <summary>
        /// Updates one of the base members and the corresponding property in the list
        /// </summary>
        public override double dScaling
        {
            get { return base.dScaling; }
            set
            {
                if (this._PropertyList != null)
                {
                    _PropertyList[SCALING_ID].Value = value;
                }
                base.dScaling = value;
            }
        }

        /// <summary>
        /// The label of the datatype in the property list. A datatype outside these four cases
        /// leaves the cell empty.
        /// </summary>
        private static string DatatypeText(J1939Datatype eDatatype)
        {
            switch (eDatatype)
            {
                case J1939Datatype.UNSIGNED:
                    return Strings.Unsigned;
                case J1939Datatype.SIGNED:
                    return Strings.Signed;
                case J1939Datatype.FLOAT:
                    return Strings.Float;
                case J1939Datatype.DOUBLE:
                    return Strings.Double;
            }
            return string.Empty;
        }

        /// <summary>
        /// Updates one of the base members and the corresponding property in the list
        /// </summary>
        public override J1939Datatype eDatatype
        {
            get { return base.eDatatype; }
            set
            {
                if (this._PropertyList != null)
                {
                    // The grid holds the localized label, not the enum value, so the value is
                    // translated the same way as during initialization.
                    _PropertyList[DATATYPE_ID].Value = DatatypeText(value);
                }
                base.eDatatype = value;
            }
        }

        /// <summary>
        /// Updates one of the base members and the corresponding property in the list
        /// </summary>
        public override bool bBigEndian
        {
            get { return base.bBigEndian; }
            set
            {
                if (this._PropertyList != null)
                {
                    // Translated to the localized byte-order label that the dropdown offers.
                    _PropertyList[BYTEORDER_ID].Value = value ? Strings.ByteOrderBigEnd : Strings.ByteOrderLittleEnd;
                }
                base.bBigEndian = value;
            }
        }

        /// <summary>
        /// Computes and Returns bit position of a signal based on usBitPos package variable
        /// </summary>
        public byte BitPosition
        {
            get 
            {
                // Example: usBitPos 21 is bit 5 of byte 2.
                return (byte)(this.Link.usBitPos % 8);
            }
            set 
            {
                // Keeps the byte part and replaces the bit part. With usBitPos 21 and value 3 the
                // result is 2*8+3 = 19.
                uint bytePosition = (uint)(this.Link.usBitPos / 8);
                this.Link.usBitPos = (ushort)((bytePosition * 8) + value);
            }
        }

        /// <summary>
        /// Computes and Returns byte position of a signal based on usBitPos package variable
        /// </summary>
        public uint BytePosition
        {
            get
            {
                // Integer division drops the bit part. Example: 21 / 8 = 2.
                return (uint)(this.Link.usBitPos / 8);
            }
            set
            {
                // Keeps the bit part and replaces the byte part. With usBitPos 21 and value 4 the
                // result is 5+4*8 = 37. The sum is truncated to ushort.
                ushort bitposition = (ushort)(this.Link.usBitPos % 8);
                this.Link.usBitPos = (ushort)(bitposition + (value * 8));
            }
        }

        /// <summary>
        /// Updates the corresponding member variable, whenever one of the user changes a property in the property list
        /// </summary>
        private void PropertyList_PropertyValueChanged(Object sender, PropertyValueChangedArgs e)
        {
            CustomProperty prop = e.ChangedProperty;
           
            switch (prop.Key)
            {
                case SPN_ID:
                    // Writes the base field directly rather than through the overriding setter,
                    // which would write the value back into the very property that raised this
                    // event.
                    this._uiSPN = (UInt32)prop.Value;
                    break;
                case NAME_ID:
                    this._sName = (String)prop.Value;
                    break;
                case DESCRIPTION_ID:
                    this._sDescription = (String)prop.Value;
                    break;
                case BITSIZE_ID:
                    // Above 64 bits the conversion switch is set to False and locked. At 64 bits
                    // or fewer it is unlocked, but its current value is kept.
                    this._usBitSize = (UInt16)prop.Value;
                    if (this._usBitSize > 64)
                    {
                        this._PropertyList[ENABLECONV_ID].IsReadOnly = true;
                        this._PropertyList[ENABLECONV_ID].Value = "False";
                    }
                    else
                    {
                        this._PropertyList[ENABLECONV_ID].IsReadOnly = false;
                    }
                    UpdateIECDatatypeProperty();
                    break;
                case BITPOSITION_ID:
                    // Goes through BitPosition so that only the bit part of Link.usBitPos changes.
                    this.BitPosition = (Byte)prop.Value;
                    break;
                case BYTEPOSITION_ID:
                    this.BytePosition = (UInt32)prop.Value;
                    break;
                case BYTEORDER_ID:
                    // Any label other than the big-endian one counts as little-endian.
                    this._bBigEndian = (((String)prop.Value).Equals(Strings.ByteOrderBigEnd));
                    break;
                case UNIT_ID:
                    this._sUnit = (String)prop.Value;
                    break;
                case SCALING_ID:
                    this._dScaling = (Double)prop.Value;
                    UpdateIECDatatypeProperty();
                    break;
                case OFFSET_ID:
                    this._dOffset = (Double)prop.Value;
                    UpdateIECDatatypeProperty();
                    break;
                case ENABLECONV_ID:
                    // Parses the dropdown text True or False, then makes the seven conversion
                    // entries follow the new flag.
                    this.bEnableConversion = Boolean.Parse((string)prop.Value);
                    this._PropertyList[UNIT_ID].IsReadOnly = !bEnableConversion;
                    this._PropertyList[SCALING_ID].IsReadOnly = !bEnableConversion;
                    this._PropertyList[OFFSET_ID].IsReadOnly = !bEnableConversion;
                    this._PropertyList[MINVAL_ID].IsReadOnly = !bEnableConversion;
                    this._PropertyList[MAXVAL_ID].IsReadOnly = !bEnableConversion;
                    this._PropertyList[DATATYPE_ID].IsReadOnly = !bEnableConversion;
                    this._PropertyList[BYTEORDER_ID].IsReadOnly = !bEnableConversion;
                    UpdateIECDatatypeProperty();
                    break;
                case MINVAL_ID:
                    this._dMin = (Double)prop.Value;
                    break;
                case MAXVAL_ID:
                    this._dMax = (Double)prop.Value;
                    break;
                case DATATYPE_ID:
                    string dataType = (string)prop.Value;
                    // Compares against the localized labels. A string that matches none of them
                    // leaves the datatype unchanged but still refreshes the IEC cell.
                    if (dataType.Equals(Strings.Unsigned))
                    {
                        this._eDatatype = J1939Datatype.UNSIGNED;
                    }
                    else if (dataType.Equals(Strings.Signed))
                    {
                        this._eDatatype = J1939Datatype.SIGNED;
                    }
                    else if (dataType.Equals(Strings.Float))
                    {
                        this._eDatatype = J1939Datatype.FLOAT;
                    }
                    else if (dataType.Equals(Strings.Double))
                    {
                        this._eDatatype = J1939Datatype.DOUBLE;
                    }
                    UpdateIECDatatypeProperty();
                    break;
            }
        }

        /// <summary>
        /// Updates the Readonly, IEC Type Property in Property Container
        /// </summary>
        private void UpdateIECDatatypeProperty()
        {
            // Called after edits to bit size, scaling, offset, conversion flag and datatype, which
            // are the inputs IOChannelDataType reads. Min, max, unit, name and position edits do
            // not call it.
            _PropertyList[IECTYPE_ID].Value = IECDatatypeDisplayString; 
        }

        /// <summary>
        /// returns the string representation of the IEC datatype for display in the Property Window (e.g. BYTE instead of std:BYTE)
        /// </summary>
        private string IECDatatypeDisplayString
        {
            get
            {
                // Without conversion the IEC cell stays empty, even though IOChannelDataType still
                // returns a raw bit or byte type.
                if (bEnableConversion)
                {
                    string type = IOChannelDataType;
                    if (!string.IsNullOrEmpty(type))
                    {
                        // Drops the namespace prefix, so "std:BOOL" becomes "BOOL".
                        return type.Split(':')[1];
                    }
                    return String.Empty;
                }
                else
                    return String.Empty;
            }
        }

        /// <summary>
        /// Parses the bare type name, case-insensitively, into a TypeClass member. No conversion or
        /// no computed type gives TypeClass.None.
        /// </summary>
        public TypeClass IOChannelTypeClass
        {
            get
            {
                string typeClass = IECDatatypeDisplayString;
                if (String.IsNullOrEmpty(typeClass))
                    return TypeClass.None;
                else
                    return (TypeClass)Enum.Parse(typeof(TypeClass), typeClass, true);
                
            }
        }

        /// <summary>
        /// Returns the IEC datatype to which the signal has to be mapped
        /// </summary>
        public string IOChannelDataType
        {
            get
            {
                // Zero-length signals, and converted signals longer than 64 bits, have no mapping
                // type.
                if (usBitSize == 0 || (bEnableConversion && usBitSize > 64)) //signal length > 64 not supported for conversions and thus no compatible mapping type exists
                    return string.Empty;

                //with conversion: choose a type that can hold the converted value
                if (bEnableConversion == true)
                {
                    //special handling for bool
                    if (dScaling == 1 && dOffset == 0 && usBitSize == 1)
                    {
                        // Applies to any datatype, as long as the signal is one bit wide with
                        // scaling 1 and offset 0.
                        return "std:BOOL"; //signale is mapped directly as bool (e.g. 1 Bit)
                    }
                    //else: choose type from range of values
                    else
                    {
                        // minVal and maxVal hold the raw range of the integer encoding. FLOAT and
                        // DOUBLE return early, and any other datatype keeps the range 0..0.
                        decimal minVal = 0;
                        decimal maxVal = 0;

                        if (this.eDatatype == J1939Datatype.UNSIGNED)
                        {
                            minVal = 0;
                            // Example: 8 bits gives 0..255.
                            maxVal = (decimal)Math.Pow(2, usBitSize) - 1;
                        }
                        else if (this.eDatatype == J1939Datatype.SIGNED)
                        {
                            // Example: 8 bits gives pos 128 and a range of -128..127.
                            decimal pos = (decimal)Math.Pow(2, usBitSize) / 2;
                            minVal = -1 * pos;
                            maxVal = pos - 1;
                        }
                        else if (this.eDatatype == J1939Datatype.FLOAT)
                        {
                            return "std:REAL";
                        }
                        else if (this.eDatatype == J1939Datatype.DOUBLE)
                        {
                            return "std:LREAL";
                        }

                        // A scaling or offset counts as a whole number when it differs from its
                        // rounded value by less than double.Epsilon.
                        bool noScalDec = Math.Abs(this.dScaling - Math.Round(this.dScaling)) < double.Epsilon;
                        bool noOffDec = Math.Abs(this.dOffset - Math.Round(this.dOffset)) < double.Epsilon;

                        ulong uoff;  long soff;

                        // The cast truncates toward zero, so a zero difference marks the offset as
                        // whole. For example, 2.0 becomes 2 and sets noOffDec, while 2.5 becomes 2
                        // and keeps the result computed above.
                        if (this.dOffset > 0)
                        {
                            uoff = (ulong)this.dOffset;

                            if (this.dOffset - uoff == 0)
                                noOffDec = true;
                        }
                        else
                        {
                            soff = (long)this.dOffset;

                            if (this.dOffset - soff == 0)
                                noOffDec = true;
                        }

                        double testmin;
                        double testmax;

                        //with fractional scaling or offset: check whether REAL suffices for the converted range
                        if (noScalDec == false || noOffDec == false)
                        {
                            // A fractional scaling or offset produces non-integer values, so only
                            // REAL or LREAL is chosen here. Example: unsigned 8 bits with scaling
                            // 0.5 and offset 0 gives a converted range of 0..127.5.
                            testmin = 0;
                            testmax = 0;

                            if(this.eDatatype == J1939Datatype.UNSIGNED)
                            {
                                // The raw ends are cast to ulong or long, then scaled and offset
                                // in double arithmetic.
                                testmin = ((ulong)(minVal)) * dScaling + dOffset;
                                testmax = ((ulong)(maxVal)) * dScaling + dOffset;
                            }
                            else if(this.eDatatype == J1939Datatype.SIGNED)
                            {
                                testmin = ((long)(minVal)) * dScaling + dOffset;
                                testmax = ((long)(maxVal)) * dScaling + dOffset;
                            }

                            // A negative scaling reverses the range, so the ends are swapped
                            // before the checks.
                            if(testmin > testmax)
                            {
                                double tmp = testmax;
                                testmax = testmin;
                                testmin = tmp;
                            }

                            //Range check against the maximum single value
                            if (testmin >= -3.4028234663852886E+38 && testmax <= 3.4028234663852886E+38)
                            {                                
                                string str = "";

                                // A fractional factor is also checked by its text. Exponent
                                // notation, or more than 7 digits after the separator, needs
                                // LREAL. Splitting on both ',' and '.' covers either culture's
                                // decimal separator. The exponent test runs first, so text without
                                // a separator is never split. Example: 0.5 has one digit, so REAL
                                // is kept.
                                if (!noScalDec)
                                {
                                    str = dScaling.ToString();
                                    if (str.IndexOf('E') >= 0 || str.Split(',', '.')[1].Length > 7)
                                    {
                                        return "std:LREAL";
                                    }
                                }

                                if (!noOffDec)
                                {
                                    str = dOffset.ToString();
                                    if (str.IndexOf('E') >= 0 || str.Split(',', '.')[1].Length > 7)
                                    {
                                        return "std:LREAL";
                                    }
                                }

                                // Both factors fit in 7 fractional digits and the range fits REAL.
                                return "std:REAL";
                            }
                            else
                            {
                                // The converted range exceeds what REAL can hold.
                                return "std:LREAL";
                            }
                            
                        }

                        //Original calculation relying on decimal
                        decimal signalMin = 0;
                        decimal signalMax = 0;
                        // With whole scaling and offset the converted range is computed in
                        // decimal. Example: unsigned 8 bits with scaling 2 and offset -100 gives
                        // -100..410.
                        signalMin = (decimal.Add(decimal.Multiply(minVal, (decimal)this.dScaling), (decimal)this.dOffset));
                        signalMax = (decimal.Add(decimal.Multiply(maxVal, (decimal)this.dScaling), (decimal)this.dOffset));
                        if (signalMin > signalMax)
                        {
                            decimal tmp = signalMax;
                            signalMax = signalMin;
                            signalMin = tmp;
                        }

                        // A negative lower end picks the smallest signed type that holds both
                        // ends. Continuing the example, -100..410 fails the SINT test and gives
                        // INT.
                        if (signalMin < 0)
                        {                            
                            try
                            {
                                // decimal.ToInt64 throws OverflowException when an end lies
                                // outside the long range, and the catch then picks LINT.
                                long minValue = decimal.ToInt64(signalMin);
                                long maxValue = decimal.ToInt64(signalMax);
                                
                                if (minValue >= -128 && maxValue <= 127)
                                {
                                    return "std:SINT";
                                }
                                else if (minValue >= -32768 && maxValue <= 32767)
                                {
                                    return "std:INT";
                                }
                                else if (minValue >= -2147483648 && maxValue <= 2147483647)
                                {
                                    return "std:DINT";
                                }
                                else if (minValue >= Int64.MinValue && maxValue <= Int64.MaxValue)
                                {
                                    return "std:LINT";
                                }
                               
                            }
                            catch
                            {
                                return "std:LINT"; //If value is outside of range, use Long Int
                            }
                        }
                        else
                        {
                            try
                            {
                                // A non-negative range picks the smallest unsigned type by its
                                // upper end. For example, 0..255 gives USINT and 0..256 gives
                                // UINT. An upper end beyond ulong makes ToUInt64 throw, which
                                // leads to ULINT.
                                ulong maxValue = decimal.ToUInt64(signalMax); //throws if out of range

                                if (maxValue <= 255)
                                {
                                    return "std:USINT";
                                }
                                else if (maxValue <= 65535)
                                {
                                    return "std:UINT";
                                }
                                else if (maxValue <= 4294967295)
                                {
                                    return "std:UDINT";
                                }
                                else if (maxValue <= UInt64.MaxValue)
                                {
                                    return "std:ULINT";
                                }                                
                            }
                            catch
                            {
                                return "std:ULINT"; //If value is outside of range, use Long Int
                            }
                        }                        

                    }
                }
                else //raw mode: map the signal as bits or bytes
                {
                    // Raw mode rounds up to whole bytes beyond 8 bits. Examples: 1 bit gives BIT,
                    // 5 bits gives the bitfield type with suffix 5, 12 bits gives a byte array of
                    // (12+7)/8 = 2 bytes, and 100 bits gives "std:ARRAY [0..12] OF BYTE".
                    if (usBitSize == 1)
                    {
                        return "std:BIT"; //handle as bit
                    }
                    else if (usBitSize > 1 && usBitSize <= 8)
                    {
                        return J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.BITFIELD_TYPE_PREFIX + usBitSize;
                    }
                    else if (usBitSize > 8 && usBitSize <= 64)
                    {
                        return J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.BYTEARRAY_TYPE_PREFIX + ((usBitSize + 7) / 8);
                    }
                    else
                        return "std:ARRAY [0.." + ((usBitSize + 7) / 8 - 1) + "] OF BYTE";
                }

                //cannot get here -> return empty string
                return string.Empty;
            }
        }

        /// <summary>
        /// Read mapping from parameter
        /// </summary>
        public bool ReadCurrentMapping(IConnector con)
        {
            // Stores a snapshot of the channel's mappings only when a channel ID is set, the
            // connector and its host parameter set exist, and that set holds the ID. Otherwise
            // Mapping keeps its previous value and the method returns false.
            if (lCurIOChannelID != 0 && con != null && con.HostParameterSet != null && con.HostParameterSet.Contains(lCurIOChannelID))
            {             
                IParameter IoParam = con.HostParameterSet.GetParameter(lCurIOChannelID);
                if (IoParam != null)
                {
                    this.Mapping = VariableMappingInfo.CreateFromIoChannel(IoParam);
                    return true;
                }
            }
            return false;
        }

        #endregion
    }

    
    /// <summary>
    /// Class that contains copy of IVariableMapping and IVariableMapping2 information for reloading Mappings to IOChannel
    /// </summary>
    public class VariableMappingInfo
    {
        /// <summary>
        /// Mappings holds the copies taken from one data element. Submappings has one entry per
        /// sub-element, in the same order, so the snapshot mirrors the element tree.
        /// </summary>
        public List<VariableMapping> Mappings = new List<VariableMapping>();
        public List<VariableMappingInfo> Submappings = new List<VariableMappingInfo>();


        /// <summary>
        /// Writes the snapshot back onto the given parameter, starting at its root element.
        /// </summary>
        public void RestoreMappings(IParameter IoParam)
        {
            RestoreMapping(IoParam, this);           
        }

        /// <summary>
        /// Replaces the element's current mappings with the saved ones, then recurses into the
        /// sub-elements, pairing them with saved entries by index.
        /// </summary>
        private static void RestoreMapping(IDataElement dataelem, VariableMappingInfo mappinginfo)
        {
            //delete all mappings there are
            int mappingCount = dataelem.IoMapping.VariableMappings.Count;
            // The count is read first, and index 0 is removed that many times, because each
            // removal shifts the remaining entries down.
            for (int i = 0; i < mappingCount; i++)
                dataelem.IoMapping.VariableMappings.RemoveAt(0);

            foreach (IVariableMapping2 mapping in mappinginfo.Mappings)
            {
                // Re-adds each saved mapping with its variable and create flag. The default
                // variable is then set on the newly created mapping.
                IVariableMapping2 tmpMapping = dataelem.IoMapping.VariableMappings.AddMapping(mapping.Variable, mapping.CreateVariable) as IVariableMapping2;
                tmpMapping.DefaultVariable = mapping.DefaultVariable;
            }
            if (dataelem.HasSubElements)
            {
                for (int i = 0; i < dataelem.SubElements.Count; i++)
                {
                    // Stops at the shorter of the element's sub-elements and the saved
                    // submappings. If the structure has changed, only the leading matching part is
                    // restored.
                    if (i >= mappinginfo.Submappings.Count)
                        break;

                    IDataElement sub = dataelem.SubElements[i];
                    VariableMappingInfo subinfo = mappinginfo.Submappings[i];
                    RestoreMapping(sub, subinfo);
                }
            }

        }

        /// <summary>
        /// Builds the snapshot that ReadCurrentMapping stores and RestoreMappings writes back.
        /// </summary>
        public static VariableMappingInfo CreateFromIoChannel(IParameter IoParam)
        {
            VariableMappingInfo mappingInfo = new VariableMappingInfo();
            LoadFromDataElement(IoParam, mappingInfo);
            return mappingInfo;
        }

        private static void LoadFromDataElement(IDataElement dataelem, VariableMappingInfo mappinginfo)
        {
            foreach (IVariableMapping2 mapping in dataelem.IoMapping.VariableMappings)
            {
                // Each live mapping is copied into a VariableMapping, so the snapshot holds values
                // rather than references to the live mappings.
                mappinginfo.Mappings.Add(new VariableMapping(mapping));
            }           
            if (dataelem.HasSubElements)
            {
                foreach (IDataElement elem in dataelem.SubElements)
                {
                    VariableMappingInfo sub = new VariableMappingInfo();
                    mappinginfo.Submappings.Add(sub);
                    LoadFromDataElement(elem, sub);
                }
            }
        }
    }

    
    /// <summary>
    /// Copy of the IVariableMapping and IVariableMapping2 information of a mapping
    /// </summary>
    public class VariableMapping : IVariableMapping2, IVariableMapping
    {
        private string _sDefaultVariable;
        private string _sVariable;
        private bool _bCreateVariable;
        private long _lId;

        /// <summary>
        /// Leaves every field at its default. Id has no setter, so it stays 0 unless the copying
        /// constructor sets it.
        /// </summary>
        public VariableMapping()
        {
        }

        /// <summary>
        /// Copies the four values of a live mapping: default variable, variable, create flag and
        /// ID.
        /// </summary>
        public VariableMapping(IVariableMapping2 mapping)
        {
            this._sDefaultVariable = mapping.DefaultVariable;
            this._sVariable = mapping.Variable;
            this._bCreateVariable = mapping.CreateVariable;
            this._lId = mapping.Id;
        }

        public string DefaultVariable
        {
            get
            {
                return _sDefaultVariable ;
            }
            set
            {
                _sDefaultVariable = value;
            }
        }

        public bool CreateVariable
        {
            get
            {
                return this._bCreateVariable;
            }
            set
            {
                _bCreateVariable = value;
            }
        }

        public string Variable
        {
            get
            {
                return this._sVariable;
            }
            set
            {
                this._sVariable = value;
            }
        }

        public long Id
        {
            get
            {
                return this._lId;
            }
        }
    }
}
