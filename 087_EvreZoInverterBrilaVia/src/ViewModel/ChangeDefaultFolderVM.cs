/*
 * Lets the user view and change the default project folder and remove entries from the list of
 * project locations, both held by an injected project template service. The view model keeps no
 * folder state of its own, and each property reads through to the service. Every change is
 * followed by notifications for both NewProjectLocations and ProjectFolder, so the list and the
 * current folder refresh together. Picking a folder opens a folder browser dialog, and its path is
 * written back through the ProjectFolder setter.
 */
using EvreZo.Common.ProjectTemplates;
using EvreZo.Inverter.BrilaVia.ViewModel.Command;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Forms;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
    class ChangeDefaultFolderVM : ViewModelBaseNoEvents
    {
        #region Private
        private RelayCommand<string> deleteProjectLocationCommand;
        private RelayCommand selectProjectFolderCommand;

        private IProjectTemplateService1 projectTemplateSvc;

        /// <summary>
        /// Set while the setter pushes a value into the service and raises notifications. A write
        /// that arrives during that window is ignored unless the service has no folder yet.
        /// </summary>
        private bool loading = false;
        #endregion

        #region View Model Model (MVVM)

        public List<string> NewProjectLocations
        {
            get { return projectTemplateSvc.NewProjectLocations; }
        }

        public string ProjectFolder
        {
            get
            {
                return projectTemplateSvc.ProjectFolder;
            }
            set
            {
                // Example: if a binding writes ProjectFolder back while the notifications below
                // are being raised, loading is still true, so that write is skipped and the setter
                // does not re-enter itself.
                if (loading == false || projectTemplateSvc.ProjectFolder == null)
                {
                    loading = true;
                    projectTemplateSvc.ProjectFolder = value;
                    // Both properties are announced because the location list and the folder are
                    // read from the same service.
                    OnPropertyChanged("NewProjectLocations");
                    OnPropertyChanged("ProjectFolder");
                    loading = false;
                }
            }
        }

        
        #endregion

        #region Constructor
        public ChangeDefaultFolderVM(IProjectTemplateService2 projectTemplateSvc)
        {
            this.projectTemplateSvc = projectTemplateSvc;
        }
        #endregion

        #region Clicked Delete Projects Folder (Command)

        public ICommand DeleteProjectLocationCommand
        {
            get
            {
                if (deleteProjectLocationCommand == null)
                {
                    deleteProjectLocationCommand = new RelayCommand<String>(
                        (folder) => DeleteProjectLocation(folder));
                }

                return deleteProjectLocationCommand;
            }
        }

        public void DeleteProjectLocation(string folder)
        {
            // The service removes the folder. Both properties are then re-announced so bindings
            // read the current folder again as well as the list.
            projectTemplateSvc.DeleteProjectLocation(folder);
            OnPropertyChanged("NewProjectLocations");
            OnPropertyChanged("ProjectFolder");
        }

        public bool CanDeleteProjectLocation
        {
            get
            {
                return true;
            }
        }

        #endregion


        #region New Project Folder (Command)

        public ICommand SelectProjectFolderCommand
        {
            get
            {
                if (selectProjectFolderCommand == null)
                {
                    selectProjectFolderCommand = new RelayCommand(
                        () => SelectProjectFolder(), () => CanSelectProjectFolder);
                }

                return selectProjectFolderCommand;
            }
        }

        public void SelectProjectFolder()
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            // The dialog opens at the current folder and its result is not checked. On cancel,
            // SelectedPath keeps that starting path, so the same folder is written back.
            dlg.SelectedPath = ProjectFolder;
            dlg.ShowDialog();
            ProjectFolder = dlg.SelectedPath;
        }

        public bool CanSelectProjectFolder
        {
            get
            {
                return true;
            }
        }

        #endregion


        #region Dispose
        public override void Dispose()
        {
            base.Dispose();
        }
        #endregion

    }
}
