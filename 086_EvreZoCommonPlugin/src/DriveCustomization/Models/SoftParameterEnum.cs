using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Devices;
using PELTELOR.ElreVia.Core.Objects;
using EvreZo.Common.Plugin.DriveCustomization.Common;
using EvreZo.Common.SoftParameters;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    /// <summary>
    /// A named value list persisted in the project. Only members carrying DefaultSerialization are
    /// stored; VarGlobalName, TruncatedEnumList and DeviceXmlTypeName are not.
    /// </summary>
    [StorageVersion("3.5.1.0")]
    [TypeGuid("{ACF52777-0CF9-42DD-9381-0C2B3795AA4C}")]
    public class SoftParameterEnum : GenericObject2, ISoftParameterEnum, IEditableObjectCustom
    {
        #region Properties
        /// <summary>
        /// A unique ID for the enum
        /// </summary>
        [DefaultSerialization("Id")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("3.5.1.0")]
        public int Id { get; set; }

        /// <summary>
        /// Indicates if this enumeration can be deleted by the user.
        /// </summary>
        [DefaultSerialization("CanUserDelete")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("3.5.1.0")]
        public bool CanUserDelete { get; set; }

        /// <summary>
        /// The enumeration name
        /// </summary>
        [DefaultSerialization("Name")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("3.5.1.0")]
        public string Name { get; set; }


        /// <summary>
        /// Define the property fire the event of Property Changed.
        /// </summary>

        private string enumList;
        [DefaultSerialization("EnumList")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("3.5.1.0")]
        public string EnumList
        {
            get
            {
                return enumList;
            }
            set
            {
                enumList = value;
                // TruncatedEnumList is derived from EnumList, so it is announced here too;
                // otherwise a bound combobox keeps showing the old text.
                OnPropertyChanged(nameof(EnumList));
                OnPropertyChanged(nameof(TruncatedEnumList));
            }
        }
        /// <summary>
        /// A unique enum GUID
        /// </summary>
        [DefaultSerialization("EnumGuid")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("3.5.1.0")]
        public Guid EnumGuid { get; set; }

        /// <summary>
        /// Truncated enumList for showing in combobox.
        /// </summary>
        public string TruncatedEnumList
        {
            get
            {
                // EnumList must not be null here. Lists shorter than 25 characters are shown
                // whole; otherwise the first 25 characters are kept and five dots appended, so a
                // 40-character list shows as 30 characters.
                if (EnumList.Count() < 25)
                {
                    return EnumList;
                }
                else
                {
                    return EnumList.Substring(0, 25) + ".....";
                }
            }
        }

        /// <summary>
        /// VarGlobalName
        /// </summary>
        public string VarGlobalName { get; set; }

        /// <summary>
        /// Device XML type name
        /// </summary>
        public string DeviceXmlTypeName
        {
            get
            {
                // Derived from Id, so Id 7 gives "softEnum7"; changing Id changes this type name.
                return "softEnum" + this.Id.ToString();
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
            // Exceptions thrown by any handler are swallowed, so a failing subscriber never aborts
            // the setter that raised the notification.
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

        List<string> enumStrings = new List<string>();

        private EditableObjectImpl editableObject = null;

        private EditableObjectImpl EditableObject
        {
            get
            {
                // Created on first use, wrapping this instance; reading HasChanges before
                // BeginEdit also creates it.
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
