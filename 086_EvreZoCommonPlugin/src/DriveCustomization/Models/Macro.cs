using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using EvreZo.Common.Plugin.DriveCustomization.Common;
using System.ComponentModel;
using EvreZo.Common.SoftParameters;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    /// <summary>
    /// A project macro entry with change notification and the same edit support as Language. Its
    /// Index is fixed and not stored.
    /// </summary>
    [TypeGuid("{97E39CB7-1DBC-417E-A780-4A40735D461A}")]
    [StorageVersion("3.5.1.0")]
    public class Macro : GenericObject2, IMacro, IEditableObjectCustom, INotifyPropertyChanged
    {
        #region Fields
        private string name;
        private int id;
        private int index;
        #endregion


        #region Properties


        [DefaultSerialization("Id")]
        [DefaultDuplication(DuplicationMethod.Standard)]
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

        [DefaultSerialization("Name")]
        [DefaultDuplication(DuplicationMethod.Standard)]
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

        /// <summary>
        /// Always reads -1 and ignores assignments. Serialization therefore writes -1, and a loaded
        /// value is dropped.
        /// </summary>
        [DefaultSerialization("Index")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.5.1.0")]
        public int Index
        {
            get
            {
                return -1;

            }
            set
            {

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
            // Listener exceptions are swallowed so Id and Name setters always complete.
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
        /// Created on first use. All edit calls and HasChanges share it, so they see the same edit
        /// state.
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
            get { return EditableObject.HasChanges(); }
        }

        #endregion

        public override string ToString()
        {
            // Index is always -1 here. For example, Name "Main" with Id 3 gives "Main Id:3  Index:
            // -1", and a null Name gives " Id:3  Index: -1".
            return Name + " Id:" + Id.ToString() + "  Index: " + Index.ToString();
        }

    }
}
