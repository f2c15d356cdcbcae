/*
 * Holds the definition of one user parameter of a soft drive, including its type, range, default,
 * units, tag, formatting and write rule. Most setters raise PropertyChanged so a bound editor
 * stays in step. Read-only properties such as ElreViaType, FormatIndex, FormatIndexToDisplay,
 * Precision, SoftFunctionBlockName and AccessRight are computed on each read from ParameterType,
 * Format or TimeFormat, Min and Max, IsVariableUnits and WriteQualifier. Setting ParameterType
 * changes only the type, so callers must then call UpdatePropertiesAfterTypeChange to reset the
 * default, range, units and string length to match it. Validation runs through a FluentValidation
 * validator exposed by the IDataErrorInfo indexer and Error, and edit sessions are handed to a
 * lazily created EditableObjectImpl.
 */
using global::System.Xml.Serialization;
using FluentValidation.Results;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using EvreZo.Common.SoftParameters;
using Seldelio.Common.Constants;
using EvreZo.Common.Plugin.DriveCustomization.Common;
using EvreZo.Common.Plugin.DriveCustomization.Models.FluentValidation;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;


namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    /// <summary>
    /// This class represents a parameter in a soft drive.  As a <see cref="GenericObject2"/>, it is formatted automatically based
    /// on the 'default' serializations and 'default' duplications.  (I.e. when a PED is created and this object is serialized
    /// 'Name' will be first followed by 'Description'.
    /// </summary>
    [TypeGuid("{A866E5C8-8C3F-4C15-9CEC-DF8E2A9E7695}")]
    [StorageVersion("3.5.6.0")]
    public class SoftParameter : GenericObject2, ISoftParameter6, IEditableObjectCustom, INotifyPropertyChanged, IHasViewLevel, IDataErrorInfo
    {

        #region Constants
        /// <summary>
        /// EnumId given to the parameter built by NewSelectedMacroParameter. That parameter is an
        /// ENUM with no Min or Max, so its ElreViaType reads "local:softEnum1".
        /// </summary>
        public static readonly int SELECTED_APP_ENUM_ID = 1;

        /// <summary>
        /// Name given to the parameter built by NewSelectedMacroParameter.
        /// </summary>
        public static readonly string SELECTED_APP_PARAMETERNAME = "Selected Application";
        /// <summary>
        /// Tag of the selected-application parameter, taken from the shared start tag for soft
        /// parameters.
        /// </summary>
        public static readonly long SELECTED_APP_PARAMETERTAG = Seldelio.Common.Constants.SoftParameter.SoftParameterStartTag;
        public static readonly long LAST_AVAILABLE_APP_PARAMETERTAG = 2149L;
        #endregion

        #region Member Variables
        private ValueFormat format;
        private TimeFormat timeFormat;
        private ParameterType parameterType;
        private WriteQualifier writeQualifier;
        /// <summary>
        /// Backing field for SoftValidityRule. The property getter creates it on first read, so
        /// code in this class reads it through the property rather than the field.
        /// </summary>
        private ISoftValidity softValidityRule;
        /// <summary>
        /// Assigned only in the constructor. The IDataErrorInfo indexer and Error run it against
        /// this whole object on every query.
        /// </summary>
        private readonly SoftParameterValidator softParameterValidator;

        private int id;
        private int index;
        private bool isAliasParameter;
        private bool isMultiParameter;
        private bool isVariableUnits;
        private string name;
        private string description;
        private long tag;
        /// <summary>
        /// Stays null unless a caller sets it. NewSelectedMacroParameter fills it with the
        /// selected-macro tag and NewParameter leaves it unset.
        /// </summary>
        private long? overlayParameterTag;
        private string overlayParameterName;
        private string overlayParameterType;
        private bool retain;
        private string units;
        private int maxStringLength;
        /// <summary>
        /// Prefixed with @ because default is a C# keyword. It holds the default as text in the
        /// literal form of the current type, such as "0", "FALSE" or "T#0s".
        /// </summary>
        private string @default;
        private string min;
        private string max;
        private int arraySize;
        /// <summary>
        /// Null for non-enum types. EnumName then concatenates nothing and yields just "softEnum".
        /// </summary>
        private int? enumId;
        private string valuePointerOverride;
        private int? softParameterUnitSelectorId;
        private string valuePointerMappingError;
        private bool hasMappingError;
        private string valuePointerType;
        private bool isVarGlobal;

        /// <summary>
        /// Filled lazily by the MultiParameterChildren getter. XmlIgnore keeps XmlSerializer from
        /// writing it, and it carries its own serialization and duplication marks.
        /// </summary>
        [DefaultSerialization("multiParameterChildren")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        [StorageVersion("3.5.6.0")]
        [XmlIgnore]
        private ObservableCollection<IParameterProxy> multiParameterChildren;
        #endregion
        [DefaultSerialization("ArraySize")]
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [StorageVersion("3.5.1.0")]
        public int ArraySize
        {
            get { return arraySize; }
            set
            {
                arraySize = value;
                OnPropertyChanged("ArraySize");
            }
        }

        [DefaultSerialization("CanUserDelete")]
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [StorageVersion("3.5.1.0")]
        public bool CanUserDelete { get; set; }

        [DefaultSerialization("Description")]
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [StorageVersion("3.5.1.0")]
        public string Description
        {
            get
            {
                // For a multi-parameter the description is not the stored text but the names of
                // the first two children joined with " & ". With the default children this gives
                // "Actual Speed Percent & Actual Speed RPM".
                if (this.IsMultiParameter)
                {
                    // If the list holds fewer than two entries, the indexing throws. The empty
                    // catch then lets the getter fall through to the stored description.
                    try
                    {
                        return this.MultiParameterChildren[0].Name + " & " +
                               this.MultiParameterChildren[1].Name;
                    }
                    catch
                    {
                    }
                }
                return this.description;
            }
            set
            {
                // The stored text is still written when IsMultiParameter is true, and it reappears
                // once the flag is cleared.
                this.description = value;
                this.OnPropertyChanged("Description");
            }
        }

        [DefaultSerialization("Default")]
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [StorageVersion("3.5.1.0")]
        public string Default
        {
            get { return @default; }
            set
            {
                @default = value;
                OnPropertyChanged("Default");
            }
        }

        [DefaultSerialization("EnumId")]
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [StorageVersion("3.5.1.0")]
        public int? EnumId
        {
            get { return enumId; }
            set
            {
                enumId = value;
                OnPropertyChanged("EnumId");
            }
        }

        [DefaultSerialization("Format")]
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [StorageVersion("3.5.1.0")]
        public ValueFormat Format
        {
            get { return format; }
            set
            {
                format = value;
                OnPropertyChanged("Format");
                // Precision, FormatIndex and FormatIndexToDisplay are all computed from Format, so
                // bound views are told to re-read them too.
                OnPropertyChanged("Precision");
                OnPropertyChanged("FormatIndex");
                OnPropertyChanged("FormatIndexToDisplay");
            }
        }

        [DefaultSerialization("HasMappingError")]
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [StorageVersion("3.5.6.0")]
        public bool HasMappingError
        {
            get
            {
                return hasMappingError;
            }
            set
            {
                hasMappingError = value;
                OnPropertyChanged("HasMappingError");
            }
        }

        [DefaultSerialization("Id")]
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [StorageVersion("3.5.1.0")]
        public int Id
        {
            get { return id; }
            set
            {
                id = value;
                OnPropertyChanged("Id");
            }
        }

        [DefaultSerialization("Index")]
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [StorageVersion("3.5.1.0")]
        public int Index
        {
            get { return index; }
            set
            {
                index = value;
                OnPropertyChanged("Index");
            }
        }

        [DefaultSerialization("IsAliasParameter")]
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [StorageVersion("3.5.1.0")]
        public bool IsAliasParameter
        {
            get { return isAliasParameter; }
            set
            {
                isAliasParameter = value;
                OnPropertyChanged("IsAliasParameter");
            }
        }

        [DefaultSerialization("IsMultiParameter")]
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [StorageVersion("3.5.6.0")]
        public bool IsMultiParameter
        {
            get
            {
                return isMultiParameter;
            }

            set
            {
                isMultiParameter = value;
                OnPropertyChanged("IsMultiParameter");
                // Description is raised as well because its getter switches between the stored
                // text and the child names based on this flag.
                OnPropertyChanged("Description");
            }
        }

        [DefaultSerialization("IsVariableUnits")]
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [StorageVersion("3.5.6.0")]
        public bool IsVariableUnits
        {
            get { return isVariableUnits; }
            set
            {
                isVariableUnits = value;
                OnPropertyChanged("IsVariableUnits");
            }
        }

        /// <summary>
        /// Kept as text so the same field can hold numbers or time literals such as "T#100s". When
        /// both Min and Max are non-empty, ElreViaType reports the range type.
        /// </summary>
        [DefaultSerialization("Max")]
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [StorageVersion("3.5.1.0")]
        public string Max
        {
            get
            {
                return max;
            }
            set
            {
                max = value;
                OnPropertyChanged("Max");
            }
        }

        [DefaultSerialization("MaxStringLength")]
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [StorageVersion("3.5.1.0")]
        public int MaxStringLength
        {
            get { return maxStringLength; }
            set
            {
                maxStringLength = value;
                OnPropertyChanged("MaxStringLength");
            }
        }

        [DefaultSerialization("Min")]
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [StorageVersion("3.5.1.0")]
        public string Min
        {
            get { return min; }
            set
            {
                min = value;
                OnPropertyChanged("Min");
            }
        }

        /// <summary>
        /// XmlIgnore keeps XmlSerializer from writing this flag. It has no DefaultSerialization
        /// mark, unlike the surrounding properties.
        /// </summary>
        [XmlIgnore]
        public bool IsVarGlobal
        {
            get { return isVarGlobal; }
            set
            {
                isVarGlobal = value;
                OnPropertyChanged("IsVarGlobal");
            }
        }

        [XmlIgnore]
        public ObservableCollection<IParameterProxy> MultiParameterChildren
        {
            get
            {
                // Created on first read with two preset proxies. This means a multi-parameter
                // always has two children for Description to join unless a caller removes them.
                if (this.multiParameterChildren == null)
                {
                    this.multiParameterChildren = new System.Collections.ObjectModel.ObservableCollection<IParameterProxy>();
                    this.multiParameterChildren.Add(new ParameterProxy { Id = 395, Name = "Actual Speed Percent", ValuePreview = "XXXXX %" });
                    this.multiParameterChildren.Add(new ParameterProxy { Id = 393, Name = "Actual Speed RPM", ValuePreview = "XXXXX RPM" });
                }

                return this.multiParameterChildren;
            }
        }

        /// <summary>
        /// Plain auto property with no change notification.
        /// </summary>
        public string MultiParameterChildrenString { get; set; }


        [DefaultSerialization("Name")]
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [StorageVersion("3.5.1.0")]
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        [DefaultSerialization("OverlayParameterName")]
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [StorageVersion("3.5.6.0")]
        public string OverlayParameterName
        {
            get { return overlayParameterName; }
            set
            {
                overlayParameterName = value;
                OnPropertyChanged("OverlayParameterName");
            }
        }

        [DefaultSerialization("OverlayParameterTag")]
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [StorageVersion("3.5.1.0")]
        public long? OverlayParameterTag
        {
            get { return overlayParameterTag; }
            set
            {
                overlayParameterTag = value;
                OnPropertyChanged("OverlayParameterTag");
            }
        }

        [DefaultSerialization("OverlayParameterType")]
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [StorageVersion("3.5.6.0")]
        public string OverlayParameterType
        {
            get { return overlayParameterType; }
            set
            {
                overlayParameterType = value;
                OnPropertyChanged("OverlayParameterType");
            }
        }

        [DefaultSerialization("ParameterType")]
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [StorageVersion("3.5.1.0")]
        public ParameterType ParameterType
        {
            get { return parameterType; }
            set
            {
                // Notifies only on a real change. The setter does not reset Default, Min, Max or
                // units, so UpdatePropertiesAfterTypeChange must follow a type change.
                if (this.parameterType != value)
                {
                    this.parameterType = value;
                    this.OnPropertyChanged("ParameterType");
                }
            }
        }

        [DefaultSerialization("Retain")]
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [StorageVersion("3.5.1.0")]
        public bool Retain
        {
            get
            {
                return retain;
            }
            set
            {
                retain = value;
                OnPropertyChanged("Retain");
            }
        }

        [DefaultSerialization("SoftParameterUnitSelectorId")]
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [StorageVersion("3.5.6.0")]
        public int? SoftParameterUnitSelectorId
        {
            get { return softParameterUnitSelectorId; }
            set
            {
                softParameterUnitSelectorId = value;
                OnPropertyChanged("SoftParameterUnitSelectorId");
            }
        }

        [DefaultSerialization("SoftValidityRule")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        [StorageVersion("3.5.6.0")]
        [XmlIgnore]
        public ISoftValidity SoftValidityRule
        {
            get
            {
                // Lazily created, so assigning null here only lasts until the next read, which
                // builds a fresh rule. The setter raises no change notification.
                if (this.softValidityRule == null)
                {
                    this.softValidityRule = new SoftValidityRule();
                }

                return this.softValidityRule;
            }
            set
            {
                this.softValidityRule = value;
            }
        }

        [DefaultSerialization("Tag")]
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [StorageVersion("3.5.1.0")]
        public long Tag
        {
            get { return tag; }
            set
            {
                tag = value;
                OnPropertyChanged("Tag");
            }
        }

        [DefaultSerialization("TimeFormat")]
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [StorageVersion("3.5.1.0")]
        public TimeFormat TimeFormat
        {
            get { return timeFormat; }
            set
            {
                timeFormat = value;
                OnPropertyChanged("TimeFormat");
                // Precision and FormatIndex depend on TimeFormat when the type is TIME, so they
                // are raised along with it.
                OnPropertyChanged("Precision");
                OnPropertyChanged("FormatIndex");
            }
        }

        [DefaultSerialization("Units")]
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [StorageVersion("3.5.1.0")]
        public string Units
        {
            get { return units; }
            set
            {
                units = value;
                OnPropertyChanged("Units");
            }
        }

        [DefaultSerialization("ValidityRule")]
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [StorageVersion("3.5.1.0")]
        public int ValidityRule
        {
            // ValidityRule is not stored here. It reads and writes the number inside
            // SoftValidityRule, creating that rule if needed.
            get { return this.SoftValidityRule.ValidityNumber; }
            // The int is narrowed to UInt16. In the default unchecked context, values outside
            // 0..65535 wrap, so 65536 is stored as 0 and -1 as 65535.
            set { this.SoftValidityRule.ValidityNumber = (UInt16)value; }
        }

        /// <summary>
        /// Marked Obsolete, so any use produces a compiler warning. It is a plain auto property
        /// with no change notification.
        /// </summary>
        [DefaultSerialization("ValuePointer")]
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [StorageVersion("3.5.1.0")]
        [Obsolete]
        public string ValuePointer { get; set; }

        [DefaultSerialization("ValuePointerMappingError")]
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [StorageVersion("3.5.6.0")]
        public string ValuePointerMappingError
        {
            get
            {
                return valuePointerMappingError;
            }
            set
            {
                valuePointerMappingError = value;
                OnPropertyChanged("ValuePointerMappingError");
            }
        }

        [DefaultSerialization("ValuePointerOverride")]
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [StorageVersion("3.5.1.0")]
        public string ValuePointerOverride
        {
            get
            {
                return valuePointerOverride;
            }
            set
            {
                valuePointerOverride = value;
                OnPropertyChanged("ValuePointerOverride");
            }
        }

        [DefaultSerialization("WriteQualifier")]
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [StorageVersion("3.5.1.0")]
        public WriteQualifier WriteQualifier
        {
            get { return writeQualifier; }
            set
            {
                writeQualifier = value;
                OnPropertyChanged("WriteQualifier");
            }
        }

        #region Accessors

        [XmlIgnore]
        public AccessRight AccessRight
        {
            get
            {
                // Only WriteQualifier.NEVER makes the parameter read-only. Every other qualifier
                // gives ReadWrite.
                switch (WriteQualifier)
                {
                    case WriteQualifier.NEVER:
                        return AccessRight.Read;
                    default:
                        break;
                }

                return AccessRight.ReadWrite;
            }
        }

        /// <summary>
        /// The type as it would be formatted in ELREVIA
        /// </summary>
        [XmlIgnore]
        public string ElreViaType
        {
            get
            {
                // The range check comes before the type switch. Any type with both Min and Max
                // non-empty, an ENUM included, is reported by its range name.
                if (!(String.IsNullOrEmpty(Min) || String.IsNullOrEmpty(Max)))
                {
                    // For Id 7 this yields "local:sp_range_7", named by GetRangeName.
                    return "local:" + GetRangeName();
                }
                else
                {
                    switch (ParameterType)
                    {
                        case ParameterType.ENUM:
                            // For EnumId 4 this yields "local:softEnum4". For a null EnumId it
                            // yields "local:softEnum".
                            return "local:" + EnumName;
                        case ParameterType.STRING:
                            // For MaxStringLength 21 this yields "std:string[21]".
                            return "std:string[" + this.MaxStringLength + "]";
                        default:
                            // The enum member name is lowercased, so BOOL gives "std:bool" and
                            // REAL without a range gives "std:real".
                            return "std:" + ParameterType.ToString().ToLowerInvariant();
                    }
                }
            }
        }

        public string EnumName
        {
            get
            {
                // A null EnumId concatenates as an empty string, so the name becomes just
                // "softEnum".
                return "softEnum" + EnumId;
            }
        }

        public string FormatIndex
        {
            get
            {
                // Returns the enum member name of the format that applies to the type. It is null
                // for every type except TIME and REAL.
                if (ParameterType == ParameterType.TIME)
                {
                    return TimeFormat.ToString();
                }
                else if (ParameterType == ParameterType.REAL)
                {
                    return Format.ToString();
                }
                return null;
            }
        }

        public string FormatIndexToDisplay
        {
            get
            {
                // Turns the precision into a pattern with one X after the point per decimal. For
                // example, TIME_SECONDS_PRECISION_2 gives "X.XX".
                if (ParameterType == ParameterType.TIME)
                {
                    switch (TimeFormat)
                    {
                        case TimeFormat.TIME_SECONDS_PRECISION_0:
                            return "X";
                        case TimeFormat.TIME_SECONDS_PRECISION_1:
                            return "X.X";
                        case TimeFormat.TIME_SECONDS_PRECISION_2:
                            return "X.XX";
                        case TimeFormat.TIME_SECONDS_PRECISION_3:
                            return "X.XXX";
                        default:
                            // Any other time format falls back to its enum member name.
                            return TimeFormat.ToString();
                    }
                }
                if (ParameterType == ParameterType.REAL)
                {
                    // This switch has no default, so a REAL format outside precisions 0 to 4 falls
                    // through to the null return below.
                    switch (Format)
                    {
                        case ValueFormat.REAL_PRECISION_0:
                            return "X";
                        case ValueFormat.REAL_PRECISION_1:
                            return "X.X";
                        case ValueFormat.REAL_PRECISION_2:
                            return "X.XX";
                        case ValueFormat.REAL_PRECISION_3:
                            return "X.XXX";
                        case ValueFormat.REAL_PRECISION_4:
                            return "X.XXXX";
                    }
                }
                return null;
            }
        }

        public int? Precision
        {
            get
            {
                // Returns the numeric value of TimeFormat or Format for TIME or REAL types, and
                // null for every other type.
                switch (ParameterType)
                {
                    case ParameterType.TIME:
                        return (int)TimeFormat;
                    case ParameterType.REAL:
                        return (int)Format;
                    default:
                        return null;
                }
            }
        }

        public string SoftFunctionBlockName
        {
            get
            {
                // Chooses the function block name from ParameterType. For REAL it also checks
                // IsVariableUnits.
                switch (ParameterType)
                {
                    case ParameterType.BYTE:
                        return "Byte_User_Parameter_v2";
                    case ParameterType.BOOL:
                        return "Bool_User_Parameter_v2";
                    case ParameterType.WORD:
                        return "Word_User_Parameter_v2";
                    case ParameterType.DWORD:
                        return "DWord_User_Parameter_v2";
                    case ParameterType.DINT:
                        return "Dint_User_Parameter_v2";
                    case ParameterType.UDINT:
                        return "Udint_User_Parameter_v2";
                    case ParameterType.INT:
                        return "Int_User_Parameter_v2";
                    case ParameterType.UINT:
                        return "Uint_User_Parameter_v2";
                    case ParameterType.SINT:
                        return "Sint_User_Parameter_v2";
                    case ParameterType.USINT:
                        return "Usint_User_Parameter_v2";
                    case ParameterType.DATE_AND_TIME:
                        return "Date_And_Time_User_Parameter_v2";
                    case ParameterType.DATE:
                        return "Date_User_Parameter_v2";
                    case ParameterType.TIME:
                        return "Time_User_Parameter_v2";
                    case ParameterType.TIME_OF_DAY:
                        return "Time_Of_Day_User_Parameter_v2";
                    case ParameterType.REAL:
                        // REAL is the only type whose block depends on IsVariableUnits. With
                        // variable units it uses the soft-units block instead of the plain real
                        // block.
                        if (!this.IsVariableUnits)
                        {
                            return "Real_User_Parameter_v2";
                        }
                        else
                        {
                            return "Real_User_Parameter_With_Soft_Units";
                        }
                    case ParameterType.STRING:
                        return "String_User_Parameter_v2";
                    case ParameterType.ENUM:
                        return "Enum_User_Parameter_v2";
                    default:
                        // Types not listed here fall back to the plain real block.
                        return "Real_User_Parameter_v2";
                }
            }
            // Assignments are discarded. The value is always recomputed from ParameterType and
            // IsVariableUnits.
            set
            {

            }
        }

        public string ValuePointerType
        {
            get
            {
                return this.valuePointerType;
            }

            set
            {
                this.valuePointerType = value;
                OnPropertyChanged("ValuePointerType");
            }
        }

        /// <summary>
        /// Plain auto property with no change notification, unlike ValuePointerType above it.
        /// </summary>
        public string VarGlobalName { get; set; }
        

        /// <summary>
        /// XmlIgnore keeps XmlSerializer from writing this reference. It raises no change
        /// notification.
        /// </summary>
        [XmlIgnore]
        public IVariable Variable
        {
            get; set;
        }

        /// <summary>
        /// New parameters start at the OPERATOR view level until ViewLevel is set.
        /// </summary>
        private ViewLevel viewLevel = ViewLevel.OPERATOR;

        #endregion
        #region Constructors

        public SoftParameter()
        {
            // Assigns the rule through the property so the field holds a rule before ValidityRule
            // is read on the next line.
            this.SoftValidityRule = new SoftValidityRule();
            // ValidityRule reads the same rule's number, so this writes back the value the new
            // rule already holds.
            this.SoftValidityRule.ValidityNumber = (UInt16)this.ValidityRule;
            // The validator must exist before the IDataErrorInfo members are queried. Error checks
            // it for null, but the indexer does not.
            softParameterValidator = new SoftParameterValidator();
        }

        #endregion

        #region Utility Members

        /// <summary>
        /// Builds the fixed selected-application parameter. It is an ENUM alias the user cannot
        /// delete, and it overlays the selected-macro tag and defaults to "0".
        /// </summary>
        public static ISoftParameter6 NewSelectedMacroParameter()
        {
            // Properties are set through ISoftParameter6, so each setter raises its change
            // notification even though no one has subscribed yet.
            ISoftParameter6 parameter = new SoftParameter();

            parameter.IsAliasParameter = true;
            parameter.ParameterType = ParameterType.ENUM;
            parameter.Tag = SELECTED_APP_PARAMETERTAG;
            parameter.CanUserDelete = false;
            parameter.Name = SELECTED_APP_PARAMETERNAME;

            parameter.EnumId = SELECTED_APP_ENUM_ID;
            // The overlay tag ties this alias to the selected-macro tag.
            parameter.OverlayParameterTag = (long)Seldelio.Common.Constants.Tag.SelectedMacroID;
            parameter.WriteQualifier = WriteQualifier.ALWAYS;
            parameter.Default = "0";
            return parameter;
        }

        /// <summary>
        /// Builds a deletable REAL parameter named "New Parameter" with the given id and tag. It
        /// has range 0..100 and default "0".
        /// </summary>
        public static ISoftParameter6 NewParameter(int id, long tag)
        {
            ISoftParameter6 parameter = new SoftParameter();

            parameter.CanUserDelete = true;
            parameter.ArraySize = 0;
            parameter.Default = "0";
            parameter.EnumId = null;
            parameter.Format = ValueFormat.REAL_PRECISION_0;
            parameter.Id = id;
            parameter.Index = 0;
            // Min "0" and Max "100" match what SetupType assigns for REAL. ElreViaType therefore
            // reports "local:sp_range_<id>" without UpdatePropertiesAfterTypeChange being called.
            parameter.Max = "100";
            parameter.MaxStringLength = 0;
            parameter.Min = "0";
            parameter.Name = "New Parameter";
            parameter.Retain = false;
            parameter.Tag = tag;
            // ParameterType is set after the other values, and SetupType is not run, so the values
            // assigned above are kept as they are.
            parameter.ParameterType = ParameterType.REAL;
            parameter.Units = "";
            parameter.WriteQualifier = WriteQualifier.ALWAYS;
            return parameter;
        }

        /// <summary>
        /// Call this after changing ParameterType or IsMultiParameter. It resets Default, Min, Max,
        /// units, enum id and string length to suit the current type.
        /// </summary>
        public void UpdatePropertiesAfterTypeChange()
        {
            SetupType(ParameterType);
        }

        /// <summary>
        /// Builds the range name from Id, so Id 12 gives "sp_range_12". ElreViaType prefixes it
        /// with "local:".
        /// </summary>
        private string GetRangeName()
        {
            return "sp_range_" + Id;
        }

        /// <summary>
        /// Resets the type-dependent fields. Some are written to backing fields with no
        /// notification, such as units, enumId and maxStringLength, while Default, Min and Max go
        /// through their setters and notify.
        /// </summary>
        private void SetupType(ParameterType value)
        {
            // Variable units are cleared for every type, including REAL. Any type change therefore
            // drops the soft-units function block choice.
            if (this.IsVariableUnits)
                this.IsVariableUnits = false;

            // The multi-parameter branch ignores value and forces the field to STRING. It writes
            // parameterType directly, so the ParameterType setter and its notification are
            // bypassed.
            if (this.IsMultiParameter)
            {
                parameterType = ParameterType.STRING;
                // A multi-parameter is read-only, so AccessRight reports Read for it.
                this.writeQualifier = WriteQualifier.NEVER;


                // Min and Max are cleared, so ElreViaType falls back to "std:string[24]" for a
                // multi-parameter.
                this.units = null;
                this.@default = null;
                this.min = null;
                this.max = null;
                this.maxStringLength = 24;
            }
            else
            {
                switch (value)
                {
                    // Types with no range get null Min and Max. ElreViaType then falls back to the
                    // base type, e.g. "std:bool".
                    case ParameterType.BOOL:
                        this.units = null;
                        this.enumId = null;
                        // BOOL takes "FALSE" as its default text, unlike the numeric types which
                        // take "0".
                        this.Default = "FALSE";
                        this.Min = null;
                        this.Max = null;
                        this.maxStringLength = 0;
                        break;
                    case ParameterType.BYTE:
                        this.units = null;
                        this.enumId = null;
                        this.Default = "0";
                        this.Min = null;
                        this.Max = null;
                        this.maxStringLength = 0;
                        break;
                    case ParameterType.DWORD:
                        this.units = null;
                        this.enumId = null;
                        this.Default = "0";
                        this.Min = null;
                        this.Max = null;
                        this.maxStringLength = 0;
                        break;
                    case ParameterType.WORD:
                        this.units = null;
                        this.enumId = null;
                        this.Default = "0";
                        this.Min = null;
                        this.Max = null;
                        this.maxStringLength = 0;
                        break;
                    // Integer and Real types keep their units and get the range 0..100 with
                    // default "0". Because Min and Max are both set, ElreViaType then yields the
                    // range type instead of the plain type.
                    case ParameterType.DINT:
                        // Unlike the types above, units is not cleared here, so a unit entered
                        // earlier survives a change between integer and real types.
                        this.enumId = null;
                        this.Default = "0";
                        this.Min = "0";
                        this.Max = "100";
                        this.maxStringLength = 0;
                        break;
                    case ParameterType.UDINT:
                        this.enumId = null;
                        this.Default = "0";
                        this.Min = "0";
                        this.Max = "100";
                        this.maxStringLength = 0;
                        break;
                    case ParameterType.INT:
                        this.enumId = null;
                        this.Default = "0";
                        this.Min = "0";
                        this.Max = "100";
                        this.maxStringLength = 0;
                        break;
                    case ParameterType.UINT:
                        this.enumId = null;
                        this.Default = "0";
                        this.Min = "0";
                        this.Max = "100";
                        this.maxStringLength = 0;
                        break;
                    case ParameterType.SINT:
                        this.enumId = null;
                        this.Default = "0";
                        this.Min = "0";
                        this.Max = "100";
                        this.maxStringLength = 0;
                        break;
                    case ParameterType.USINT:
                        this.enumId = null;
                        this.Default = "0";
                        this.Min = "0";
                        this.Max = "100";
                        this.maxStringLength = 0;
                        break;
                    case ParameterType.DATE_AND_TIME:
                        this.units = null;
                        this.enumId = null;
                        this.Default = "DT#2012-10-31-12:00:00";
                        this.Min = null;
                        this.Max = null;
                        this.maxStringLength = 0;
                        break;
                    case ParameterType.DATE:
                        this.units = null;
                        this.enumId = null;
                        this.Default = "D#2012-10-31";
                        this.Min = null;
                        this.Max = null;
                        this.maxStringLength = 0;
                        break;
                    // Time keeps a range written as time literals, so ElreViaType uses the range
                    // type for it as well.
                    case ParameterType.TIME:
                        this.units = null;
                        this.enumId = null;
                        this.Default = "T#0s";
                        this.Min = "T#0s";
                        this.Max = "T#100s";
                        this.maxStringLength = 0;
                        break;
                    case ParameterType.TIME_OF_DAY:
                        this.units = null;
                        this.enumId = null;
                        this.Default = "TOD#12:00:00";
                        this.Min = null;
                        this.Max = null;
                        this.maxStringLength = 0;
                        break;
                    case ParameterType.REAL:
                        this.enumId = null;
                        this.Default = "0";
                        this.Min = "0";
                        this.Max = "100";
                        this.maxStringLength = 0;
                        break;
                    // STRING clears Default rather than setting a literal. It leaves enumId
                    // untouched.
                    case ParameterType.STRING:
                        this.units = null;
                        this.Default = null;
                        this.Min = null;
                        this.Max = null;
                        // Set through the property so the change is raised. ElreViaType then
                        // yields "std:string[21]" once Min and Max are null.
                        this.MaxStringLength = 21;
                        break;
                    case ParameterType.ENUM:
                        this.units = null;
                        // Set through the property so the change is raised. ElreViaType then
                        // yields "local:softEnum" until a caller picks an enum id.
                        this.EnumId = null;
                        this.Default = "0";
                        this.Min = null;
                        this.Max = null;
                        this.maxStringLength = 0;
                        break;
                    // Any type not listed keeps its current field values, apart from
                    // IsVariableUnits being cleared above.
                    default:
                        break;
                }
            }
        }
        #endregion
        #region INotifyPropertyChanged Implementation
        /// <summary>
        /// IDataErrorInfo per-property error. It runs the whole validator, then returns the first
        /// failure's message whose PropertyName equals columnName, or an empty string if there is
        /// none.
        /// </summary>
        [XmlIgnore]
        public string this[string columnName]
        {
            get
            {
                var results = string.Empty;

                // Asking for the column named "Error" returns an empty string without running the
                // validator.
                if (columnName == "Error")
                {
                }
                else
                {
                    ValidationResult result = this.softParameterValidator.Validate(this);
                    // Only the first failure for the property is shown, even when the validator
                    // reports several.
                    ValidationFailure firstOrDefault= result.Errors.FirstOrDefault(lol => lol.PropertyName == columnName);

                    if (firstOrDefault != null)
                    {
                        results = firstOrDefault.ErrorMessage;
                    }
                }

                // Raising "Error" on every per-property query makes bound views re-read Error,
                // which refreshes the overall error indicator.
                OnPropertyChanged("Error"); // used to update error icon
                return results;
            }
        }

        [XmlIgnore]
        public string Error
        {
            get
            {
                // Joins every failure message from a full validation run with new lines. It gives
                // an empty string when validation passes or when no validator is present.
                if (this.softParameterValidator != null)
                {
                    ValidationResult result = this.softParameterValidator.Validate(this);
                    return string.Join(Environment.NewLine, result.Errors.Select(x => x.ErrorMessage).ToArray());

                }
                else
                {
                    return string.Empty;
                }
            }

        }

        /// <summary>
        /// This method is used to update the OK button in the soft parameter editor - should more be validated make sure to include it here.
        /// </summary>
        public void ValidateAll()
        {
            // Raising "Error" makes a bound view re-read Error, which runs the validator again.
            this.OnPropertyChanged("Error");
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name. A handler that throws is caught and
        /// discarded, so the setter that called this still completes.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            try
            {
                // The handler is copied to a local first, so an unsubscribe between the null check
                // and the call cannot leave it null.
                var handler = this.PropertyChanged;
                if (handler != null)
                    handler(this, new PropertyChangedEventArgs(propertyName));
            }
            catch
            {
                // ignored
            }
        }
        #endregion
        #region EditableObjectImpl
        private EditableObjectImpl editableObject;

        /// <summary>
        /// Created on first use from this object and then reused. BeginEdit, CancelEdit, EndEdit
        /// and HasChanges therefore all work on the same instance.
        /// </summary>
        private EditableObjectImpl EditableObject
        {
            get
            {
                if (this.editableObject == null)
                {
                    this.editableObject = new EditableObjectImpl(this);
                }
                return this.editableObject;
            }
        }

        /// <summary>
        /// BeginEdit, CancelEdit, EndEdit and HasChanges all forward to the shared
        /// EditableObjectImpl, which keeps any state between the calls.
        /// </summary>
        public void BeginEdit()
        {
            EditableObject.BeginEdit();
        }

        public void CancelEdit()
        {
            EditableObject.CancelEdit();
        }

        public void EndEdit()
        {
            EditableObject.EndEdit();
        }

        /// <summary>
        /// Asks the shared EditableObjectImpl, so the answer relates to the edit session started
        /// through BeginEdit on this object.
        /// </summary>
        public bool HasChanges
        {
            get
            {
                return EditableObject.HasChanges();
            }
        }
        #endregion

        /// <summary>
        /// Backed by viewLevel, which starts at OPERATOR. The setter raises a change notification.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Automatic)]
        [DefaultSerialization("ViewLevel")]
        [StorageVersion("3.5.6.0")]
        public ViewLevel ViewLevel
        {
            get
            {
                return this.viewLevel;
            }

            set
            {
                this.viewLevel = value;
                this.OnPropertyChanged("ViewLevel");
            }
        }

        /// <summary>
        /// Tag followed by Name, so tag 2000 with name "Speed" prints "2000 Speed".
        /// </summary>
        public override string ToString()
        {
            return this.Tag + " " + this.Name;
        }

    }
}
