/*
 * Acts as the top-level view model of the drive customization screen. It owns two page view models
 * that share one DriveCustomizationEditor, keeps the selected tab, and exposes commands that hand
 * their work to that editor. The constructor stores the editor, subscribes to its import event and
 * then builds the pages, so the pages list is filled before any property reads it. Pages are found
 * by fixed positions, 0 for soft parameters and 1 for applications, so InitialisePages must keep
 * that order. Assigning a new editor pushes it to every page, and Dispose tears the pages down and
 * drops the editor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Controls;

using Telerik.Windows.Diagrams.Core;
using Telerik.Windows.Controls.Diagrams;

using EvreZo.Common.Plugin.DriveCustomization.ChildWindows;

using Seldelio.Common;
using Seldelio.Common.Localisation;
using Seldelio.Common.Command;

using EvreZo.Common;
using EvreZo.Common.SoftParameters;

namespace EvreZo.Common.Plugin.DriveCustomization.ViewModels
{
    public class MainVM : ViewModelBase
    {
        /// <summary>
        /// Returns position 1 of the pages list cast with as, so it yields null if that slot holds
        /// another type; reading it before InitialisePages has filled the list makes the List
        /// indexer throw.
        /// </summary>
        public ApplicationsVM ApplicationsVM
        {
            get
            {
                return pages[1] as ApplicationsVM;
            }
        }



        DriveCustomizationEditor driveCustomizationEditor = null;
        /// <summary>
        /// Setting the editor also hands it to each page so that every page works against the same
        /// instance. The constructor writes the field directly because no pages exist at that
        /// point.
        /// </summary>
        public override DriveCustomizationEditor DriveCustomizationEditor
        {
            get
            {
                return driveCustomizationEditor;
            }
            set
            {
                driveCustomizationEditor = value;

                foreach (ViewModelBase p in pages)
                {
                    p.DriveCustomizationEditor = value;
                }
            }
        }

        List<ViewModelBase> pages = new List<ViewModelBase>();

        /// <summary>
        /// The editor must not be null, because its import event is subscribed at once.
        /// </summary>
        public MainVM(DriveCustomizationEditor driveCustomizationEditor)
        {
            this.driveCustomizationEditor = driveCustomizationEditor;
            driveCustomizationEditor.OnImportRepository += new EventHandler(DriveCustomizationEditor_OnImportRepository);
            this.InitialisePages();
            SelectedTabIndex = 0;
        }

        /// <summary>
        /// Raising a change for ApplicationsVM makes bindings re-read the applications page after
        /// the editor raises its import event.
        /// </summary>
        void DriveCustomizationEditor_OnImportRepository(object sender, EventArgs e)
        {
            this.OnPropertyChanged("ApplicationsVM");
        }

        /// <summary>
        /// Order matters: the soft parameters page goes to position 0 and the applications page to
        /// position 1, which is what the SoftParametersVM and ApplicationsVM getters expect.
        /// </summary>
        void InitialisePages()
        {
            SoftParametersVM softParametersVM = new SoftParametersVM(driveCustomizationEditor);
            pages.Add(softParametersVM);

            ApplicationsVM applicationsVM = new ApplicationsVM(driveCustomizationEditor);
            pages.Add(applicationsVM);
        }

        private bool isOffline = false;
        public bool IsOffline
        {
            get
            {
                return isOffline;
            }
            set
            {
                isOffline = value;
                this.OnPropertyChanged("IsOffline");
            }
        }


        /// <summary>
        /// Only tab index 2 triggers work: selecting it makes the applications page redraw its
        /// diagram. Other values are just stored, and the setter raises no change notification.
        /// </summary>
        int selectedTabIndex = 0;
        public int SelectedTabIndex
        {
            get
            {
                return selectedTabIndex;
            }
            set
            {
                selectedTabIndex = value;

                if (selectedTabIndex == 2)
                {
                    ApplicationsVM.RefreshDiagram();
                }
            }
        }

        public SoftParametersVM SoftParametersVM
        {
            get
            {
                return pages[0] as SoftParametersVM;
            }
        }

        public bool MultiLanguageSupport
        {
            get;
            set;
        }

        #region Commands

        #region Get Language String Command

        /// <summary>
        /// Each command is created on first read and cached, so every binding gets the same
        /// RelayCommand instance; the commands below follow the same pattern.
        /// </summary>
        RelayCommand getLanguageStringCommand = null;
        public ICommand GetLanguageStringCommand
        {
            get
            {
                if (getLanguageStringCommand == null)
                {
                    getLanguageStringCommand = new RelayCommand(() => this.GetLanguageString(), () => this.CanGetLanguageString);
                }
                return getLanguageStringCommand;

            }
        }

        bool CanGetLanguageString
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Opens a modal window with the localised language model title and the language model
        /// returned by the editor. Any exception from building or showing the window is swallowed.
        /// </summary>
        public void GetLanguageString()
        {
            try
            {
                LanguageModelCW languageModelCW = new LanguageModelCW(Seldelio.Common.Localisation.Strings.LanguageModel, this.driveCustomizationEditor.GetLanguageModel());
                languageModelCW.ShowDialog();
            }
            catch
            {
                
            }
        }

        #endregion

        #region Export Repository Command

        RelayCommand exportRepositoryCommand = null;
        public ICommand ExportRepositoryCommand
        {
            get
            {
                if (exportRepositoryCommand == null)
                {
                    exportRepositoryCommand = new RelayCommand(() => this.ExportRepository(), () => this.CanExportRepository);
                }
                return exportRepositoryCommand;

            }
        }

        bool CanExportRepository
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Any exception thrown by the editor's export is swallowed, so this command reports no
        /// error to the user.
        /// </summary>
        public void ExportRepository()
        {
            try
            {
                this.driveCustomizationEditor.ExportRepository();
            }
            catch
            {
                
            }
        }

        #endregion

        #region Clear All Value Pointers Command

        RelayCommand clearAllValuePointersCommand = null;
        public ICommand ClearAllValuePointersCommand
        {
            get
            {
                if (clearAllValuePointersCommand == null)
                {
                    clearAllValuePointersCommand = new RelayCommand(() => this.ClearAllValuePointers(), () => this.CanClearAllValuePointers);
                }
                return clearAllValuePointersCommand;

            }
        }

        bool CanClearAllValuePointers
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The editor clears the pointers only when the confirmation dialog closes with a true
        /// result.
        /// </summary>
        public void ClearAllValuePointers()
        {
            ConfirmDialogCW confirmDialogCW = new ConfirmDialogCW("Clear all parameter value pointers?", "All Parameter Value Pointers will be set to null. Are you sure?");
            confirmDialogCW.ShowDialog();

            if (confirmDialogCW.DialogResult.Value)
            {
                this.driveCustomizationEditor.ClearAllValuePointers();
            }
        }

        #endregion

        #region Import Repository Command

        RelayCommand importRepositoryCommand = null;
        public ICommand ImportRepositoryCommand
        {
            get
            {
                if (importRepositoryCommand == null)
                {
                    importRepositoryCommand = new RelayCommand(() => this.ImportRepository(), () => this.CanImportRepository);
                }
                return importRepositoryCommand;

            }
        }

        bool CanImportRepository
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Remembers the cursor override in effect, shows the wait cursor, switches to tab 1 and
        /// then imports. The finally block restores the remembered cursor even when the import
        /// throws.
        /// </summary>
        public void ImportRepository()
        {
            Cursor currentCursor = Mouse.OverrideCursor;
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                this.SelectedTabIndex = 1;
                this.driveCustomizationEditor.ImportRepository();
            }
            catch
            {

            }
            finally
            {
                Mouse.OverrideCursor = currentCursor;
            }
        }

        #endregion

        #endregion


        /// <summary>
        /// Disposes each page before clearing the list, so each page can release its own timer and
        /// handlers. The editor reference is dropped afterwards, and the page getters no longer
        /// find any pages.
        /// </summary>
        public override void Dispose()
        {
            foreach (ViewModelBase p in pages)
            {
                p.Dispose();
            }
            pages.Clear();

            if (driveCustomizationEditor != null)
            {
                driveCustomizationEditor = null;
            }
        }
    }
}
