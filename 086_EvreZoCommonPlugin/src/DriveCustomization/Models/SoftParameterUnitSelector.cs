/*
 * Holds one unit selector: a base unit with its display format, plus a collection of alternative
 * units that can convert to and from that base. NewUnit and NewUnitNoAdd build units whose id,
 * names and conversion expressions are derived from the selector's Id and the highest existing
 * unit id. BeginEdit, CancelEdit and EndEdit wrap an EditableObjectImpl for property rollback and
 * also keep their own snapshot of the unit list, so adding or removing units can be undone.
 * Property setters raise PropertyChanged, and derived display properties are raised alongside
 * their source.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using EvreZo.Common.Plugin.DriveCustomization.Common;
using EvreZo.Common.SoftParameters;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    [StorageVersion("3.5.1.0")]
    [TypeGuid("{92E45A21-9127-453E-857F-28FCC6EF5D90}")]
    public class SoftParameterUnitSelector : GenericObject2, ISoftParameterUnitSelector, IEditableObjectCustom
    {
        #region Properties

        /// <summary>
        /// Unique id for this selector
        /// </summary>
        [DefaultSerialization("Id")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("3.5.1.0")]
        public int Id { get; set; }

        /// <summary>
        /// The name of the unit selector in TC4.
        /// </summary>
        private string name;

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
                // Goes through OnPropertyChanged, which swallows any exception thrown by a
                // handler, so assigning a value never fails because of a bound listener.
                OnPropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// The decsription of the unit select object - used by the TC to calculate the
        /// name of this element.
        /// </summary>
        string description;

        [DefaultSerialization("Description")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("3.5.1.0")]
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        /// <summary>
        /// Units to use as the base unit descriptor.
        /// </summary>
        private string baseUnits = string.Empty;
        [DefaultSerialization("BaseUnits")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("3.5.1.0")]
        public string BaseUnits
        {
            get
            {
                return baseUnits;
            }
            set
            {
                baseUnits = value;
                OnPropertyChanged(nameof(BaseUnits));
            }
        }

        /// <summary>
        /// Base unit format if a unit conversion has not been defined.
        /// </summary>
        private ValueFormat baseFormat;

        [DefaultSerialization("BaseFormat")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("3.5.1.0")]
        public ValueFormat BaseFormat
        {
            get
            {
                return baseFormat;
            }
            set
            {
                baseFormat = value;
                OnPropertyChanged(nameof(BaseFormat));
                // BaseFormatIndexToDisplay is computed from BaseFormat, so it is raised here too;
                // otherwise a view bound to the mask text would keep showing the old precision.
                OnPropertyChanged(nameof(BaseFormatIndexToDisplay));
            }
        }

        /// <summary>
        /// The units that can be used.
        /// </summary>

        [DefaultSerialization("softParameterUnits")]
        [DefaultDuplication(DuplicationMethod.Complete)]
        [StorageVersion("3.5.1.0")]
        private ObservableCollection<ISoftParameterUnit> softParameterUnits;


        /// <summary>
        /// The backing field carries the serialization and duplication attributes, and XmlIgnore
        /// keeps this property out of XML serialization. The getter creates an empty collection
        /// when the field is null, so callers get a collection instead of null. The setter raises
        /// no PropertyChanged, and assigning null is replaced by a new empty collection on the next
        /// get.
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<ISoftParameterUnit> SoftParameterUnits
        {
            get
            {
                if (softParameterUnits == null)
                {
                    softParameterUnits = new ObservableCollection<ISoftParameterUnit>();
                }
                return softParameterUnits;
            }
            set
            {
                softParameterUnits = value;
            }
        }

        public List<SoftParameterUnit> SoftParameterUnitsInternal { get; set; }

        /// <summary>
        /// Holds references to the same unit objects, not copies. It restores which units are in
        /// the list and their order, not edits made to each unit's own properties.
        /// </summary>
        private ObservableCollection<ISoftParameterUnit> originalUnits = new ObservableCollection<ISoftParameterUnit>();

        /// <summary>
        /// The user selected default unit.
        /// </summary>
        private string unitsSelect = "Undefined_Unit_Selector";
        /// <summary>
        /// Keeps this placeholder text until a value is assigned.
        /// </summary>
        [DefaultSerialization("UnitsSelect")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("3.5.1.0")]
        public string UnitsSelect
        {
            get
            {
                return unitsSelect;
            }
            set
            {
                unitsSelect = value;
                OnPropertyChanged(nameof(UnitsSelect));
            }
        }

        public string Conversions
        {
            get
            {
                // The local variable shadows the unitsSelect field, which is left unchanged. The
                // result is BaseUnits followed by each unit's Units in collection order, separated
                // by spaces; for example, "mm" with units "cm" and "in" gives "mm cm in". No
                // PropertyChanged is raised for this value when units change.
                string unitsSelect = this.BaseUnits;
                foreach (ISoftParameterUnit unit in SoftParameterUnits)
                {
                    unitsSelect += " " + unit.Units;
                }
                return unitsSelect;
            }
        }
        /// <summary>
        /// Base FormatIndex to display
        /// </summary>
        public string BaseFormatIndexToDisplay
        {
            get
            {
                // Maps each of the five precisions to a mask of that many decimal places; any
                // other format gives null.
                switch (BaseFormat)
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

        #region Error
        /// <summary>
        /// The error state is only stored and announced here; nothing in this class sets it.
        /// </summary>
        string errorMessage;
        public string ErrorMessage
        {
            get
            {
                return errorMessage;
            }
            set
            {
                errorMessage = value;
                OnPropertyChanged(nameof(ErrorMessage));
            }
        }
        bool hasError;
        public bool HasError
        {
            get
            {
                return hasError;
            }
            set
            {
                hasError = value;
                OnPropertyChanged(nameof(HasError));
            }
        }
        #endregion

        public SoftParameterUnitSelector() { }

        /// <summary>
        /// Creates a unit, appends it to SoftParameterUnits and returns it. The new id is one more
        /// than the highest existing id, or 0 when the list is empty, so gaps are not refilled: ids
        /// 0, 1, 3 give 4. With selector Id 2 and new id 4, the names are "SoftParameterUnit_2_4",
        /// "Unit_Convert_To_Fn_2_4" and "Unit_Convert_From_Fn_2_4". The read and write functions
        /// each get a new GUID.
        /// </summary>
        public ISoftParameterUnit NewUnit()
        {
            int newId = 0;
            if (this.SoftParameterUnits.Count > 0)
            {
                // The count check is needed because Max throws on an empty sequence.
                newId = this.SoftParameterUnits.Max(i => i.Id) + 1;
            }
            string name = "SoftParameterUnit_" + this.Id.ToString() + "_" + newId.ToString();
            SoftParameterUnit unitNew = new SoftParameterUnit() 
            { 
                Id = newId,
                Format = ValueFormat.REAL_PRECISION_1,
                Name = name
            };
            unitNew.ReadFunctionGuid = Guid.NewGuid();
            unitNew.ReadFunctionName = "Unit_Convert_To_Fn_" + this.Id.ToString() + "_" + newId.ToString();
            unitNew.WriteFunctionGuid = Guid.NewGuid();
            unitNew.WriteFunctionName = "Unit_Convert_From_Fn_" + this.Id.ToString() + "_" + newId.ToString();
            // Built after construction so the unit's default variable names are used, giving the
            // identity conversions "(var1* 1) + 0" and "(var2 - 0) / 1".
            unitNew.ReadExpression = "(" + unitNew.ReadVarName + "* 1) + 0";
            unitNew.WriteExpression = "(" + unitNew.WriteVarName + " - 0) / 1";
            SoftParameterUnits.Add(unitNew);
            return unitNew;
        }

        /// <summary>
        /// Builds the same unit as NewUnit but does not add it. Because the id comes from the
        /// current list, calling this twice without adding the first result returns two units with
        /// the same id and names.
        /// </summary>
        public ISoftParameterUnit NewUnitNoAdd()
        {
            int newId = 0;
            if (this.SoftParameterUnits.Count > 0)
            {
                newId = this.SoftParameterUnits.Max(i => i.Id) + 1;
            }
            string name = "SoftParameterUnit_" + this.Id.ToString() + "_" + newId.ToString();
            SoftParameterUnit unitNew = new SoftParameterUnit()
            {
                Id = newId,
                Format = ValueFormat.REAL_PRECISION_1,
                Name = name
            };
            unitNew.ReadFunctionGuid = Guid.NewGuid();
            unitNew.ReadFunctionName = "Unit_Convert_To_Fn_" + this.Id.ToString() + "_" + newId.ToString();
            unitNew.WriteFunctionGuid = Guid.NewGuid();
            unitNew.WriteFunctionName = "Unit_Convert_From_Fn_" + this.Id.ToString() + "_" + newId.ToString();
            unitNew.ReadExpression = "(" + unitNew.ReadVarName + "* 1) + 0";
            unitNew.WriteExpression = "(" + unitNew.WriteVarName + " - 0) / 1";
            return unitNew;
        }

        public void RemoveUnit(ISoftParameterUnit unitToRemove)
        {
            // Removes by reference. If the unit is not in the list, nothing changes and no error
            // is raised. Remaining ids and names are not renumbered.
            this.SoftParameterUnits.Remove(unitToRemove);
        }
        #region INotifyPropertyChanged
        /// <summary>
        /// Event to handle the notify property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            try
            {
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

        /// <summary>
        /// Created on first use and then reused, so every edit call in this object works with the
        /// same EditableObjectImpl.
        /// </summary>
        private EditableObjectImpl EditableObject
        {
            get
            {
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
            // The unit list is copied before the edit starts, so that CancelEdit can put the list
            // back as it was.
            originalUnits.Clear();
            foreach (ISoftParameterUnit unit in this.SoftParameterUnits)
            {
                originalUnits.Add(unit);
            }
            this.EditableObject.BeginEdit();
        }

        /// <summary>
        /// Abort editing on an object. 
        /// </summary>
        public void CancelEdit()
        {
            // Must follow BeginEdit: the snapshot is empty before the first BeginEdit and after
            // EndEdit or CancelEdit, so cancelling then leaves the unit list empty. The same
            // collection instance is cleared and refilled, so bindings to it stay attached and
            // receive the change notifications.
            this.EditableObject.CancelEdit();
            this.SoftParameterUnits.Clear();
            foreach (ISoftParameterUnit unit in originalUnits)
            {
                this.SoftParameterUnits.Add(unit);
            }
            originalUnits.Clear();
        }

        /// <summary>
        /// Pushes changes to the underlying object
        /// </summary>
        public void EndEdit()
        {
            this.EditableObject.EndEdit();
            // Keeps the current unit list and drops the snapshot, so a later CancelEdit cannot
            // bring back units from this edit.
            originalUnits.Clear();
        }
        /// <summary>
        /// Detect changes to the underlying object.
        /// </summary>
        public bool HasChanges
        {
            get { return this.EditableObject.HasChanges(); }
        }

        #endregion EditableObject functions
    }
}
