using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using EvreZo.Common.Plugin.DriveCustomization.Common;
using EvreZo.Common.SoftParameters;
using System;
using System.ComponentModel;
using System.Linq;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    /// <summary>
    /// One engineering unit of a unit selector: a read expression converting base values into this
    /// unit, a write expression converting back, and a display format. The selector's NewUnit fills
    /// these with generated names and identity expressions.
    /// </summary>
    [StorageVersion("3.5.1.0")]
    [TypeGuid("{9EE5FE89-FC96-4520-8EB7-2ADCBE683768}")]
    public class SoftParameterUnit : GenericObject2, ISoftParameterUnit, IEditableObjectCustom
    {
        #region Properties

        /// <summary>
        /// Unique id for this unit.  This id should never be changed.
        /// </summary>
        [DefaultSerialization("Id")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("3.5.1.0")]
        public int Id { get; set; }

        /// <summary>
        /// Name of the unit.
        /// </summary>
        private string name;

        /// <summary>
        /// NewUnit generates this as "SoftParameterUnit_&lt;selector id&gt;_&lt;unit id&gt;".
        /// </summary>
        [DefaultSerialization("Name")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("3.5.1.0")]
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// Units, these need to be stroed in the project
        /// so that they maintain their '^' and other special characters
        /// in the same way. EAS removes them.
        /// For example ,"cm_A3^2".
        /// </summary>
        private string units = string.Empty;
        /// <summary>
        /// Kept in the project as entered, special characters included. The selector's Conversions
        /// joins these strings with spaces after its base units.
        /// </summary>
        [DefaultSerialization("Units")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("3.5.1.0")]
        public string Units
        {
            get
            {
                return units;
            }
            set
            {
                units = value;
                OnPropertyChanged(nameof(Units));
            }
        }

        /// <summary>
        /// Base unit format if a unit conversion has not been defined.
        /// </summary>
        private ValueFormat format;
        /// <summary>
        /// Fixed0 to Fixed4 have display patterns in FormatIndexToDisplay; NewUnit starts units at
        /// Fixed1.
        /// </summary>
        [DefaultSerialization("Format")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("3.5.1.0")]
        public ValueFormat Format
        {
            get
            {
                return format;
            }
            set
            {
                format = value;
                OnPropertyChanged(nameof(Format));
                // FormatIndexToDisplay is derived from Format, so it is announced with it.
                OnPropertyChanged(nameof(FormatIndexToDisplay));
            }
        }

        /// <summary>
        /// The name of the function to convert from base units to this unit.
        /// This will be a private function in the Unit Selector Function Block.
        /// This function will not be scoped as private, but internal to the fucntion block.
        /// </summary>
        private string readFunctionName;

        /// <summary>
        /// NewUnit names it "Unit_Convert_To_Fn_&lt;selector id&gt;_&lt;unit id&gt;", which keeps
        /// it distinct between units and selectors.
        /// </summary>
        [DefaultSerialization("ReadFunctionName")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("3.5.1.0")]
        public string ReadFunctionName
        {
            get
            {
                return readFunctionName;
            }
            set
            {
                readFunctionName = value;
                OnPropertyChanged(nameof(ReadFunctionName));
            }
        }

        /// <summary>
        /// A unique guid use to tag the Read Function.  This will be
        /// used to identify associated elements in xml.
        /// </summary>
        [DefaultSerialization("ReadFunctionGuid")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("3.5.1.0")]
        public Guid ReadFunctionGuid { get; set; }

        /// <summary>
        /// An expression to convert the base unit to this unit.
        /// Example would be "(i_Var1 * 5.0) + 32.0"
        /// </summary>
        private string readExpression;
        /// <summary>
        /// Must use ReadVarName as its input variable and be the inverse of WriteExpression. With
        /// the example pair, 10 reads as (10 * 5.0) + 32.0 = 82, and writing 82 gives (82 - 32.0) /
        /// 5.0 = 10.
        /// </summary>
        [DefaultSerialization("ReadExpression")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("3.5.1.0")]
        public string ReadExpression
        {
            get
            {
                return readExpression;
            }
            set
            {
                readExpression = value;
                OnPropertyChanged(nameof(ReadExpression));
            }
        }

        /// <summary>
        /// An expression to convert this unit to the base unit.
        /// Example would be "(i_Var1 - 32.0) / 5.0"
        /// </summary>
        private string writeExpression;
        [DefaultSerialization("WriteExpression")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("3.5.1.0")]
        public string WriteExpression
        {
            get
            {
                return writeExpression;
            }
            set
            {
                writeExpression = value;
                OnPropertyChanged(nameof(WriteExpression));
            }
        }

        /// <summary>
        /// A unique guid use to tag the Write Function.  This will be
        /// used to identify associated elements in xml.
        /// </summary>
        [DefaultSerialization("WriteFunctionGuid")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("3.5.1.0")]
        public Guid WriteFunctionGuid { get; set; }

        /// <summary>
        /// A variable in the read expression that will be assigned the value to be converted.
        /// </summary>
        private string readVarName = "var1";
        /// <summary>
        /// Renaming this variable does not rewrite ReadExpression; the expression must be changed
        /// to match. NewUnit builds its default expression from this value.
        /// </summary>
        [DefaultSerialization("ReadVarName")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("3.5.1.0")]
        public string ReadVarName
        {
            get
            {
                return readVarName;
            }
            set
            {
                readVarName = value;
                OnPropertyChanged(nameof(ReadVarName));
            }
        }

        /// <summary>
        /// A variable in the write expression that will be assigned the value to be converted.
        /// </summary>
        private string writeVarName = "var2";
        /// <summary>
        /// Renaming this does not rewrite WriteExpression, which must use the same name.
        /// </summary>
        [DefaultSerialization("WriteVarName")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("3.5.1.0")]
        public string WriteVarName
        {
            get
            {
                return writeVarName;
            }
            set
            {
                writeVarName = value;
                OnPropertyChanged(nameof(WriteVarName));
            }
        }



        /// <summary>
        /// A sample value with the units attached to help visualize the result of the conversion.
        /// </summary>
        private double sampleData = 99;
        [DefaultSerialization("SampleData")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("3.5.1.0")]
        public double SampleData
        {
            get
            {
                return sampleData;
            }
            set
            {
                sampleData = value;
                OnPropertyChanged(nameof(SampleData));
            }
        }

        /// <summary>
        /// The name of the function to convert from this unit to base units.
        /// This will be a private function in the Unit Selector Function Block.
        /// Note that functioned Write Function MUST NOT Be Named: Unit_Convert_From_Fn, as doing so will cause
        /// a compilation fault.  This is because when the module is installed on top of another related module
        /// that also contains a function with the same name - which to a certain extent matches. ElreVia does not declare
        /// this a duplicate - but creates what looks to be a second function that it does not initialize in setup.  Or perhaps
        /// it simply does not see it as an override.
        /// </summary>
        private string writeFunctionName;

        /// <summary>
        /// NewUnit appends "_&lt;selector id&gt;_&lt;unit id&gt;" to Unit_Convert_From_Fn, so
        /// generated names never equal the bare name forbidden above. Names typed in by hand must
        /// keep such a suffix.
        /// </summary>
        [DefaultSerialization("WriteFunctionName")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("3.5.1.0")]
        public string WriteFunctionName
        {
            get
            {
                return writeFunctionName;
            }
            set
            {
                writeFunctionName = value;
                OnPropertyChanged(nameof(WriteFunctionName));
            }
        }

        /// <summary>
        /// Index to display
        /// </summary>
        public string FormatIndexToDisplay
        {
            get
            {
                // Maps the format to a digit pattern for display: Fixed2 gives "X.XX", two digits
                // after the point. Any other format yields null.
                switch (Format)
                {
                    case ValueFormat.REAL_PRECISION_0: return "X";
                    case ValueFormat.REAL_PRECISION_1: return "X.X";
                    case ValueFormat.REAL_PRECISION_2: return "X.XX";
                    case ValueFormat.REAL_PRECISION_3: return "X.XXX";
                    case ValueFormat.REAL_PRECISION_4: return "X.XXXX";
                    default: return null;
                }
            }
        }
        #endregion

        #region INotifyPropertyChanged
        /// <summary>
        /// Event to handle the notify property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            try
            {
                // Handler exceptions are swallowed so a failing subscriber never aborts the
                // setter.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
            catch
            {
                // silently handle exception 
            }
        }
        #endregion

        #region EditableObject fields

        private EditableObjectImpl editableObject = null;

        private EditableObjectImpl EditableObject
        {
            get
            {
                // Created on the first edit call, wrapping this instance; reading HasChanges
                // before BeginEdit also creates it.
                if (editableObject == null)
                {
                    editableObject = new EditableObjectImpl(this);
                }
                return editableObject;
            }
        }
        #endregion EditableObject fields

        #region EditableObject functions

        /// <summary>
        /// Begins an edit on an object. 
        /// </summary>
        public void BeginEdit()
        {
            EditableObject.BeginEdit();
        }

        /// <summary>
        /// Abort editing on an object. 
        /// </summary>
        public void CancelEdit()
        {
            EditableObject.CancelEdit();
        }

        /// <summary>
        /// Pushes changes to the underlying object
        /// </summary>
        public void EndEdit()
        {
            EditableObject.EndEdit();
        }
        /// <summary>
        /// Detect changes to the underlying object.
        /// </summary>
        public bool HasChanges
        {
            get { return EditableObject.HasChanges(); }
        }

        #endregion EditableObject functions
    }
}
