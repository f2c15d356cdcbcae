/*
 * Models one language entry (identifier, display name, position index and an edit permission flag)
 * that can be stored, duplicated and bound to a UI, with every setter raising PropertyChanged.
 * Exceptions from change listeners are swallowed, so assigning a property never fails because of a
 * handler. Edit transactions are handed to a single EditableObjectImpl created on first use:
 * BeginEdit opens an edit, CancelEdit or EndEdit closes it, and HasChanges asks the same helper
 * whether values differ.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using EvreZo.Common.Plugin.DriveCustomization.Common;
using System.ComponentModel;
using EvreZo.Common.SoftParameters;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    [TypeGuid("{BB4DF7F6-AFFD-413A-BD8D-1213B6AAD2F2}")]
    [StorageVersion("3.5.6.0")]
    public class Language : GenericObject2, ILanguage, IEditableObjectCustom, INotifyPropertyChanged
    {
        #region Fields

        private string name;
        private int id;
        private int index;
        private bool allowEdit;

        #endregion

        #region Properties

        [DefaultSerialization("AllowEdit")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.5.6.0")]
        public bool AllowEdit
        {
            get { return allowEdit; }
            set
            {
                allowEdit = value;
                OnPropertyChanged("AllowEdit");
            }
        }

        [DefaultSerialization("Id")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.5.6.0")]
        public int Id
        {
            get { return id; }
            set
            {
                id = value;
                OnPropertyChanged("Id");
            }
        }

        [DefaultSerialization("Name")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.5.6.0")]
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        [DefaultSerialization("Index")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.5.6.0")]
        public int Index
        {
            get
            {
                return index;

            }
            set
            {
                index = value;
                OnPropertyChanged("Index");
            }
        }
        #endregion
        #region Methods & Events

        /// <summary>
        /// Occurs when a property value changes
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notify the listeners that the given property has changes
        /// </summary>
        /// <param name="propertyName">the name of the changed property</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local avoids a null call if the last listener unsubscribes
            // in between; handler exceptions are swallowed.
            try
            {
                var handler = PropertyChanged;
                if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
            }
            catch
            {
                // Failed to notify
            }

        }


        /// <summary>
        /// Share functionalities for implementing IEditableObjectObject.
        /// Lazily initialized.
        /// </summary>
        private EditableObjectImpl editableObject;

        /// <summary>
        /// Created on first access and then reused, so BeginEdit, CancelEdit, EndEdit and
        /// HasChanges all work on one helper that keeps the edit state between calls; the helper is
        /// given this object to work on.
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

        /// <summary>
        /// Begin an edit on an Object.
        /// </summary>    
        public void BeginEdit()
        {
            // The first edit call creates the helper through the lazy property before delegating
            // to it.
            EditableObject.BeginEdit();

        }

        /// <summary>
        /// Discard changes since last BeginEdit call.
        /// </summary>
        public void CancelEdit()
        {
            EditableObject.CancelEdit();
        }

        /// <summary>
        /// Push changes since last BeginEdit call.
        /// 
        /// </summary>
        public void EndEdit()
        {
            EditableObject.EndEdit();
        }

        /// <summary> check if the object has changes
        /// 
        /// </summary>

        public bool HasChanges
        {
            // Reading this creates the helper when no edit method has been called yet, and it
            // answers from its own state.
            get { return EditableObject.HasChanges(); }
        }


        #endregion



    }
}
