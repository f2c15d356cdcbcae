/*
 * Backs a page for soft parameter enums. The list itself comes straight from the
 * DriveCustomizationEditor, while this class holds only the current selection and the commands
 * that pass that selection to the editor. The new command makes the editor create an enum and
 * selects the result. Edit and delete act on the selection and are enabled only when an enum is
 * selected and its CanUserDelete flag is set. The editor is assigned in the constructor and
 * cleared in Dispose, after which the read-through properties can no longer be used.
 */
using System.Windows.Input;
using System.Collections.ObjectModel;

using Seldelio.Common;
using Seldelio.Common.Command;

using EvreZo.Common.SoftParameters;

namespace EvreZo.Common.Plugin.DriveCustomization.ViewModels
{
    public class SoftParameterEnumsVM : ViewModelBase
    {
        /// <summary>
        /// Reads the editor's flag on each access; this class raises no change notification for it.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return this.DriveCustomizationEditor.IsDirty;
            }
        }

        /// <summary>
        /// Soft parameter enums.
        /// </summary>
        public ObservableCollection<ISoftParameterEnum> SoftParameterEnums
        {
            // Returns the editor's own collection, so additions and removals made by the editor
            // reach bound lists through the collection's change events.
            get
            {
                return this.DriveCustomizationEditor.SoftParameterEnums;
            }
        }

        /// <summary>
        /// Currently selected parameter enum.
        /// </summary>
        private ISoftParameterEnum selectedParameterEnum = null;
        public ISoftParameterEnum SelectedParameterEnum
        {
            get
            {
                return selectedParameterEnum;
            }
            set
            {
                selectedParameterEnum = value;
                this.OnPropertyChanged("SelectedParameterEnum");
            }
        }

        /// <summary>
        /// Stores the editor through the inherited property; every command and read-through
        /// property depends on it.
        /// </summary>
        public SoftParameterEnumsVM(DriveCustomizationEditor driveCustomizationEditor)
        {
            this.DriveCustomizationEditor = driveCustomizationEditor;
        }

        #region Commands

        /// <summary>
        /// New command used to create a new soft parameter enum.
        /// </summary>
        RelayCommand newSoftParameterEnumCommand = null;
        public ICommand NewSoftParameterEnumCommand
        {
            get
            {
                if (newSoftParameterEnumCommand == null)
                {
                    newSoftParameterEnumCommand = new RelayCommand(() => this.NewSoftParameterEnum(), () => this.CanNewSoftParameterEnum);
                }
                return newSoftParameterEnumCommand;

            }
        }

        bool CanNewSoftParameterEnum
        {
            get
            {

                return true;
            }
        }


        public void NewSoftParameterEnum()
        {
            // The new enum becomes the selection, and setting it raises SelectedParameterEnum so
            // that a bound list or form shows it.
            SelectedParameterEnum = DriveCustomizationEditor.NewSoftParameterEnum();
        }

        /// <summary>
        /// Edit command used to edit the current soft parameter enum.
        /// </summary>
        RelayCommand editSoftParameterEnumCommand = null;
        public ICommand EditSoftParameterEnumCommand
        {
            get
            {
                if (editSoftParameterEnumCommand == null)
                {
                    editSoftParameterEnumCommand = new RelayCommand(() => this.EditSoftParameterEnum(), () => this.CanEditSoftParameterEnum);
                }
                return editSoftParameterEnumCommand;

            }
        }

        /// <summary>
        /// Editing uses the same CanUserDelete flag as deletion, so an enum that can't be deleted
        /// can't be edited from here either. With no selection the command is disabled.
        /// </summary>
        bool CanEditSoftParameterEnum
        {
            get
            {
                if (SelectedParameterEnum != null)
                {
                    return SelectedParameterEnum.CanUserDelete;
                }
                else
                {
                    return false;
                }
            }
        }

        public void EditSoftParameterEnum()
        {
            // Hands the current selection to the editor, which does the editing itself.
            DriveCustomizationEditor.EditSoftParameterEnum(SelectedParameterEnum);
        }

        /// <summary>
        /// Delete command used to delete the current soft parameter enum.
        /// </summary>
        RelayCommand deleteSoftParameterEnumCommand = null;
        public ICommand DeleteSoftParameterEnumCommand
        {
            get
            {
                if (deleteSoftParameterEnumCommand == null)
                {
                    deleteSoftParameterEnumCommand = new RelayCommand(() => this.DeleteSoftParameterEnum(), () => this.CanDeleteSoftParameterEnum);
                }
                return deleteSoftParameterEnumCommand;

            }
        }

        bool CanDeleteSoftParameterEnum
        {
            get
            {
                if (SelectedParameterEnum != null)
                {
                    return SelectedParameterEnum.CanUserDelete;
                }
                else
                {
                    return false;
                }
            }
        }

        public void DeleteSoftParameterEnum()
        {
            // Passes the current selection as it is; the selection is not cleared here.
            DriveCustomizationEditor.DeleteSoftParameterEnum(SelectedParameterEnum);
        }

        #endregion

        /// <summary>
        /// Only the editor reference is dropped. This class attaches no handlers, so there is
        /// nothing else to detach.
        /// </summary>
        public override void Dispose()
        {
            DriveCustomizationEditor = null;
        }
    }
}
