namespace PELTELOR.ElreVia.LibManEditor
{
    using System;
    using System.Diagnostics;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.ProjectInfoObject;
    using PELTELOR.ElreVia.Utilities;

    /// <summary>
    /// This class contains methods to convert, install, export and select managed libraries.
    /// </summary>
    [TypeGuid("{881AEB4E-87AD-46e8-AEC5-486B81054262}")]
    public class LibraryUIServices : ILibraryUIServices2
    {
        #region ILibraryUIServices Members

        /// <summary>
        /// Converts the given project file to a library, shows dialogs to enter its information and installs it.
        /// </summary>
        /// <param name="owner">Owner window for dialogs.</param>
        /// <param name="repos">Target location where to install the new library.</param>
        /// <param name="stPath">File path to the project to convert.</param>
        /// <param name="converterFactoryGuid">Guid of transformation factory which has capabilities ProjectAttributes.ProvidesLanguageModel and ProjectAttributes.Library.</param>
        /// <returns>The installed library. Null if Cancel was hit.</returns>
        public IManagedLibrary ConvertAndInstallLibrary(IWin32Window owner, IManagedLibraryRepository repos, string stPath, Guid converterFactoryGuid)
        {
            string stLibraryDestination = null;
            IProject projToConvert = null;
            try
            {
                // The library is written next to the source project with the same base name, so an
                // existing .library file of that name is overwritten and then deleted in the
                // finally block.
                stLibraryDestination = System.IO.Path.ChangeExtension(stPath, ".library");
                projToConvert = APEnvironment.Engine.Projects.ImportProject(stPath, stLibraryDestination, converterFactoryGuid,
                    new Guid[] { ProjectAttributes.ProvidesLanguageModel, ProjectAttributes.Library });
                IProjectInfoObject prjInfo = null;

                VisualInterfacePropertyModelProvider interfaceTypesProvider = new VisualInterfacePropertyModelProvider(projToConvert.Handle);
                if (interfaceTypesProvider.PropertyRootNodes.Length > 0)
                {
                    // Loading is completed only when there are interface types to edit, because
                    // the dialog works on the project's objects.
                    APEnvironment.ObjectMgr.FinishLoadProject(projToConvert.Handle);
                    VisualInterfaceTypesDialog interfaceDialog = new VisualInterfaceTypesDialog();
                    interfaceDialog.SetPropertyModelProvider(interfaceTypesProvider);
                    // Cancelling this dialog discards only the interface type edits; the
                    // conversion still continues.
                    if (interfaceDialog.ShowDialog(owner) == DialogResult.OK)
                        interfaceTypesProvider.SaveChanges();
                }

                // add project information, if not existing
                if (!APEnvironment.ObjectMgr.ExistsObject(projToConvert.Handle, Common.GUID_PROJECTINFOOBJECT))
                {
                    // A project info object is created here only when missing, so the
                    // GetObjectToModify call below always finds one.
                    prjInfo = APEnvironment.CreateProjectInfoObject();
                    Debug.Assert(prjInfo != null);
                    APEnvironment.ObjectMgr.AddObject(projToConvert.Handle, Guid.Empty, Common.GUID_PROJECTINFOOBJECT,
                        prjInfo, "Project Information", -1);
                }

                // Ask the user for version, information and description
                ProjectInfoInputDialog dlg = new ProjectInfoInputDialog();
                dlg.Initialize(stPath);
                // Returning here still runs the finally block, which closes the imported project
                // and removes the partly converted library file.
                if (dlg.ShowDialog(owner) != DialogResult.OK)
                    return null;
                IMetaObject mobj = APEnvironment.ObjectMgr.GetObjectToModify(projToConvert.Handle, Common.GUID_PROJECTINFOOBJECT);
                Debug.Assert(mobj != null);
                prjInfo = mobj.Object as IProjectInfoObject;
                Debug.Assert(prjInfo != null);
                prjInfo.PutValue("Title", dlg.Title);
                prjInfo.PutValue("Version", dlg.Version);
                prjInfo.PutValue("Company", dlg.Company);
                // The changed project info is written back before Save, otherwise the entered
                // title, version and company would not reach the library file.
                APEnvironment.ObjectMgr.SetObject(mobj, true, null);
                mobj = null;
                projToConvert.Save();
                projToConvert.Close();
                // Cleared after Close so the finally block does not close the project a second
                // time.
                projToConvert = null;

                // Create the library file
                return APEnvironment.ManagedLibraryMgr.InstallLibrary(repos, stLibraryDestination, true);
            }
            finally
            {
                // cleanup
                if (projToConvert != null)
                    projToConvert.Close();
                // The intermediate .library file is always deleted, whether installation
                // succeeded, failed or the user cancelled; InstallLibrary is handed the path while
                // it still exists, since finally runs after the return value is computed.
                if (AuthFile.Exists(stLibraryDestination))
                    AuthFile.Delete(stLibraryDestination);
            }
        }

        /// <summary>
        /// Shows dialogs to select a library file and exports the managed library to this file.
        /// </summary>
        /// <param name="owner">Owner window for dialogs.</param>
        /// <param name="managedLibrary">The library to export.</param>
        /// <returns>True on success.</returns>
        public bool ExportLibrary(IWin32Window owner, IManagedLibrary managedLibrary)
        {
            string stLibPathCompiled = APEnvironment.ManagedLibraryMgr.GetFilePath(managedLibrary, true);
            string stLibPathSource = APEnvironment.ManagedLibraryMgr.GetFilePath(managedLibrary, false);

            //  query destination filename
            SaveFileDialog dlgSaveFile = new SaveFileDialog();
            string filter = string.Empty;
            // A null path means the library has no file of that kind, so that format is left out
            // of the filter.
            if (stLibPathCompiled != null)
            {
                dlgSaveFile.DefaultExt = "compiled-library";
                dlgSaveFile.FileName = managedLibrary.Title + ".compiled-library";
                filter += "|" + Strings.FileOpenFilter1;
            }
            if (stLibPathSource != null)
            {
                // The compiled format is preferred as default; the source format becomes default
                // only when no compiled file exists.
                if (stLibPathCompiled == null)
                {
                    dlgSaveFile.DefaultExt = "library";
                    dlgSaveFile.FileName = managedLibrary.Title + ".library";
                }
                filter += "|" + Strings.FileOpenFilter2;
            }
            // Each part was prefixed with a separator, so leading and trailing separators are
            // trimmed; with neither path the filter stays empty.
            dlgSaveFile.Filter = filter.Trim('|');
            dlgSaveFile.Title = Strings.ExportLibrary;
            dlgSaveFile.InitialDirectory = OptionsHelper.ExportLibrariesDirectory
                ?? Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            if (dlgSaveFile.ShowDialog(owner) == DialogResult.OK)
            {
                string stExportedFilePath = dlgSaveFile.FileName;
                // The chosen folder is remembered as the start folder for the next export, even if
                // the copy then fails.
                OptionsHelper.ExportLibrariesDirectory = System.IO.Path.GetDirectoryName(stExportedFilePath);
                try
                {
                    // The format follows the typed extension, not the selected filter, so a name
                    // whose extension has no matching file is rejected.
                    string ext = System.IO.Path.GetExtension(stExportedFilePath).ToLowerInvariant();
                    if (ext == ".compiled-library" && stLibPathCompiled != null)
                    {
                        // Overwriting an existing destination file is allowed.
                        AuthFile.Copy(stLibPathCompiled, stExportedFilePath, true);
                        return true;
                    }
                    else if (ext == ".library" && stLibPathSource != null)
                    {
                        AuthFile.Copy(stLibPathSource, stExportedFilePath, true);
                        return true;
                    }
                    else
                    {
                        APEnvironment.MessageService.Error(Strings.InvalidExtensionForExportLibrary, "InvalidExtensionForExportLibrary", stExportedFilePath);
                        return false;
                    }
                }
                catch (Exception e)
                {
                    // Copy failures are reported to the user rather than thrown to the caller.
                    APEnvironment.MessageService.Error(e.Message, "ExportLibrary", e);
                    return false;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// Shows a dialogs to select a managed library from any repository.
        /// </summary>
        /// <param name="owner">Owner window for dialogs.</param>
        /// <param name="stCaption">The title of the dialog.</param>
        /// <param name="stDescription">The description of the dialog.</param>
        /// <returns>The name of the selected library. Format: Name [Version (Company)]. Null if Cancelled was hit.</returns>
        public string SelectLibrary(IWin32Window owner, string stCaption, string stDescription)
        {
            AddManagedLibraryDialog addLibDlg = new AddManagedLibraryDialog();
            // Only the first entry of SelectedLibraries is used below.
            addLibDlg.Initialize(stCaption, stDescription, false, -1, Guid.Empty);
            if (addLibDlg.ShowDialog(owner) == DialogResult.OK)
                return addLibDlg.SelectedLibraries[0];
            else
                return null;
        }

        #endregion

        internal static readonly ILibraryUIServices2 Singleton = new LibraryUIServices();
    }
}
