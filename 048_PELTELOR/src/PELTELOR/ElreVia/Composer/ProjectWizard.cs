/*
 * Creates a project from the wizard dialog's choices. Execute shows the dialog, opens a template
 * project and points it at the requested path. Then, inside one undo compound action, it adds the
 * chosen device, finds or creates an application under the device's PLC logic node, and references
 * each selected library in the library manager. It returns null when the dialog is cancelled, no
 * device is chosen, the template fails to open or the user declines to overwrite an existing file.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using System.IO;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Composer
{
    [TypeGuid("{2FF1D4D9-0B1C-4A91-AA8E-C6737ADDA6E7}")]
    public class ProjectWizard : IProjectWizard
    {
        public IProject Execute(string stProjectName, string stProjectLocation)
        {
            IDeviceIdentification deviceId = null;
            IList<LibIdentification> libIds = null;
            using(WizardForm wizardForm = new WizardForm(Fun.Tuple("AC_Persistence")))
            {
                if (wizardForm.ShowDialog(SystemInstances.FrameForm) != DialogResult.OK)
                    return null;
                if (wizardForm.DeviceDescription == null)
                    return null;

                deviceId = wizardForm.DeviceDescription.DeviceIdentification;
                // The selected libraries are copied into a list while the dialog still exists,
                // since SelectedLibs reads the dialog's view lazily.
                libIds = new List<LibIdentification>(wizardForm.LibSelector.SelectedLibs);
            }

            string dir = Path.Combine(ComponentManager.Singleton.RootFolder, "Templates");
            string templateName = "ComposerProject.project";

            // ## Create Project ##
            IProject project = SystemInstances.Engine.Projects.OpenProject(dir + "\\" + templateName, new Guid[2] { ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel });
            if (project == null)
                return null;

            // If a file already exists at the target path the user must confirm with Yes;
            // otherwise the opened template is closed and null is returned.
            project.Path = stProjectLocation + "\\" + stProjectName;
            if (File.Exists(project.Path))
            {
                if (SystemInstances.Engine.MessageService.Prompt(Strings.Wizard_ProjectAlreadyThere, PromptChoice.YesNo, PromptResult.No) != PromptResult.Yes)
                {
                    project.Close();
                    return null;
                }
            }

            IUndoManager manager = SystemInstances.ObjectMgr.GetUndoManager(project.Handle);
            // Every step from here on is grouped into one compound undo action, and the finally
            // block ends it on every exit, including the early return and exceptions.
            try
            {
                manager.BeginCompoundAction("Application Composer Project Wizard");

                // ## Create Device with a PLC-Logic node ##
                Guid deviceGuid = DGH.AddDevice(project.Handle, deviceId, "Device", Guid.Empty, Guid.NewGuid(), false, false);
                Guid plcLogicGuid = Guid.Empty;
                // Picks the first sub-object of the new device whose type implements
                // IPlcLogicObject.
                foreach (Guid objGuid in SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, deviceGuid).SubObjectGuids)
                {
                    if (typeof(IPlcLogicObject).IsAssignableFrom(SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, objGuid).ObjectType))
                    {
                        plcLogicGuid = objGuid;
                        break;
                    }
                }

                // Without a PLC logic node there is nowhere to put an application, so the project
                // is returned with only the device and no libraries added.
                if (plcLogicGuid == Guid.Empty)
                {
                    SystemInstances.Engine.MessageService.Warning(Strings.Wizard_DeviceTypeNotProgrammable);
                    return project;
                }

                string appsName = GetApplicationNameFromTargetSettings(deviceId);
                Guid appObjGuid = Guid.Empty;
                foreach (Guid objGuid in SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, plcLogicGuid).SubObjectGuids)
                {
                    IMetaObjectStub mos = SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, objGuid);
                    if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                    {
                        // An existing application is renamed to the name the target requires; a
                        // failed rename is ignored and the old name is kept.
                        if (mos.Name != appsName)
                        {
                            try
                            {
                                SystemInstances.ObjectMgr.RenameObject(mos.ProjectHandle, mos.ObjectGuid, appsName);
                            }
                            catch { }
                        }
                        appObjGuid = objGuid;
                        break;
                    }
                }

                // A new application is created under the PLC logic node, with that name, only when
                // the node has none.
                if (appObjGuid == Guid.Empty)
                {
                    // ## Create Application ##
                    IObject anApplication = (IObject)ComponentManager.Singleton.CreateInstance(ObjHelper.GUID_APPL_OBJ);
                    appObjGuid = SystemInstances.ObjectMgr.AddObject(project.Handle, plcLogicGuid, Guid.NewGuid(), anApplication, appsName, -1);
                }

                project.ActiveApplication = appObjGuid;

                // ## Add Library-Manager if necessary ##
                ILibManObject libManObj = AddModuleLibForm.AddLibManIfNecessray(project.Handle, null);
                Guid libManGuid = ((IObject)libManObj).MetaObject.ObjectGuid;
                foreach(LibIdentification libId in libIds)
                {
                    // Libraries are matched by title and company only, so one already referenced
                    // in any version is not added again.
                    if (!LibH.ContainsLibByTitleAndCompany(project.Handle, libManGuid, libId.Title, libId.Company))
                    {
                        ILibManItem libItem = ((ILibManObject3) libManObj).CreatePlaceholderLibManItem(libId.Title, LibH.GetResolutionString(libId.Title, libId.Version.ToString(), libId.Company), -1);
                        IUndoableAction action = LibH.AddLibItemAction(project.Handle, libManGuid, libItem);
                        // Redo applies the add action at once; because it runs inside the compound
                        // action, it is undone together with the rest.
                        action.Redo();
                    }
                }

                return project;
            }
            finally
            {
                manager.EndCompoundAction();
            }
        }

        /// <summary>
        /// Returns the target's fixed application name only when its runtime allows exactly one
        /// application and that name is non-empty. A null device, missing settings or any other
        /// count yields "Application".
        /// </summary>
        private string GetApplicationNameFromTargetSettings(IDeviceIdentification deviceId)
        {
            // Clientcode nach Angaben im Zielsystem
            if (deviceId != null)
            {
                PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings target = PELTELOR.ElreVia.Core.SystemInstances.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId);
                if (target != null && target.GetIntValue(@"runtime_features\max_number_of_apps", -1) == 1)
                {
                    string name = target.GetStringValue(@"runtime_features\fixed_app_name", string.Empty);
                    if (name != string.Empty)
                        return name;
                }
            }
            return "Application";
        }

    }
}
