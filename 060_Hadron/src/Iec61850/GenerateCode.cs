/*
 * Keeps the generated IEC 61850 code in line with the primary project. The constructor waits for
 * AllSystemInstancesCreated. That handler subscribes to object, compile, save, login, command and
 * project-switch events, and caches the task POU call object type. Object events only raise
 * _requestGenerateCode, and only when a change touches the IEC 61850 server device, content of the
 * generated folder, or generated tasks and calls. Compile, save and login then run
 * Generate61850CodeIfRequested: it runs the generate command while a server device exists, removes
 * the generated folder and tasks otherwise, and clears the flag. Renaming generated objects is
 * cancelled.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

using CodeBase.CommonInterfaces;
using CodeBase.Extensions;

namespace Hadron.Iec61850
{
    [TypeGuid("{F0768B27-CDFB-4BAD-AF4B-68C5AD3E7CDD}")]
    [SystemInterface("Hadron.Iec61850.GenerateCode")]
    public class GenerateCode
    {
        #region Instance Fields

        /// <summary>
        /// Type of task POU call objects, filled once by OnAllSystemInstancesCreated;
        /// IsIec61850GeneratedTask dereferences it, so that method must not run before the handler
        /// has set it.
        /// </summary>
        private static Type _taskPouCallObjectObjectType;

        /// <summary>
        /// Set by EvaluateIfRequestGenerateCode and cleared only by Generate61850CodeIfRequested,
        /// so several edits lead to a single generation at the next compile, save or login.
        /// </summary>
        private bool _requestGenerateCode;
        /// <summary>
        /// True only after a switch from no project to a project; while it is false, object events
        /// never raise a generation request.
        /// </summary>
        private bool _isProjectLoaded;
        /// <summary>
        /// True from the start of the login command until it finishes or throws; while set, changes
        /// to the server device itself do not request generation.
        /// </summary>
        private bool _isOverLoginCommand;

        #endregion

        #region Constructor

        /// <summary>
        /// Subscriptions wait for AllSystemInstancesCreated because the handler needs the event,
        /// object, online and command managers.
        /// </summary>
        public GenerateCode()
        {
            // Register Events
            ComponentManager.Singleton.AllSystemInstancesCreated += this.OnAllSystemInstancesCreated;
        }

        #endregion

        #region Static Properties

        /// <summary>
        /// Scans every object of the primary project and returns the stub of the first IEC 61850
        /// server device, or null when there is no primary project or no such device; the scan is
        /// repeated on every access.
        /// </summary>
        public static IMetaObjectStub Iec61850ServerInstance
        {
            get
            {
                var project = SystemInstances.Engine.Projects.PrimaryProject;
                if (project != null)
                {
                    int projectHandle = project.Handle;
                    return SystemInstances.ObjectMgr.GetAllObjects(project.Handle)
                                          .Select(objectGuid => new { objectGuid, mos = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid) })
                                          .Where(a => IsIec61850ServerDevice(a.mos))
                                          .Select(a => a.mos)
                                          .FirstOrDefault();
                }

                return null;
            }
        }

        #endregion

        #region Static Methods

        [SuppressMessage("Microsoft.Performance", "CA1825:AvoidZeroLengthArrayAllocations", Justification = "Existent code will not be changed, only avoid this implementation in future code.")]
        private static void GenerateIec61850Code()
        {
            (SystemInstances.Engine.CommandManager as ICommandManager2).ExecuteCommand(CodeBase.Guids.CommandGuids.Iec61850GenerateCodeCommand, new string[0]);
        }

        /// <summary>
        /// Undoes generation: removes the generated folder under the active application, then every
        /// task or task POU call recognised by IsIec61850GeneratedTask. It reads PrimaryProject
        /// without a null check, and Generate61850CodeIfRequested only calls it after checking that
        /// project.
        /// </summary>
        private static void RemoveIec61850Code()
        {
            var project = SystemInstances.Engine.Projects.PrimaryProject;
            int projectHandle = project.Handle;
            var structure = (SystemInstances.ObjectMgr as IObjectManager8).GetProjectStructure(projectHandle) as IProjectStructure6;

#pragma warning disable MISC10
            // Remove IEC 61850 folder
            var appNode = structure.FindNode(project.ActiveApplication, true);
            // Only direct children of the application node are checked, and the loop stops at the
            // first match, so at most one folder is removed.
            foreach (var node in appNode.GetNodes())
            {
                if (IsIec61850Folder(node))
                {
                    structure.RemoveNodes(new[] { node });
                    break;
                }
            }
#pragma warning restore MISC10

            // Remove project objects
            foreach (Guid objectGuid in SystemInstances.ObjectMgr.GetAllObjects(projectHandle))
            {
                // ExistsObject is checked before the stub is read, so GUIDs whose objects are no
                // longer present are skipped.
                if (SystemInstances.ObjectMgr.ExistsObject(projectHandle, objectGuid) && IsIec61850GeneratedTask(SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid)))
                {
                    SystemInstances.ObjectMgr.RemoveObject(projectHandle, objectGuid);
                }
            }
        }

        /// <summary>
        /// Matches any folder named "IEC61850 Generated POUs" in any letter case.
        /// </summary>
        private static bool IsIec61850Folder(IPSNode node)
        {
            return node.IsFolder && node.GetName(false).Equals("IEC61850 Generated POUs", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True only for a device object whose first device property has the identification id
        /// "160E 0001"; a device without any device property gives false.
        /// </summary>
        private static bool IsIec61850ServerDevice(IMetaObjectStub mos)
        {
            if (typeof(PELTELOR.ElreVia.DeviceObject.IDeviceObject).IsAssignableFrom(mos.ObjectType))
            {
                var deviceIdentification = mos.Properties
                    .Select(property => new { property, deviceProperty = property as PELTELOR.ElreVia.DeviceObject.IDeviceProperty })
                    .Where(a => a.deviceProperty != null)
                    .Select(a => a.deviceProperty.DeviceIdentification)
                    .FirstOrDefault();

                if (deviceIdentification != null && deviceIdentification.Id == "160E 0001")
                {
                    return true;
                }
            }

            return false;
        }

        private static bool IsIec61850GeneratedTask(int projectHandle, Guid objectGuid)
        {
            return IsIec61850GeneratedTask(SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid));
        }

        /// <summary>
        /// Example: "IEC61850Task1" or "iec61850taskMain" of a task type matches the prefix, while
        /// a call must be named exactly "IEC61850_ServerPRG", ignoring case.
        /// </summary>
        private static bool IsIec61850GeneratedTask(IMetaObjectStub mos)
        {
            bool isTask = typeof(PELTELOR.ElreVia.TaskConfig.ITaskObject).IsAssignableFrom(mos.ObjectType)
                          && mos.Name.StartsWith("IEC61850Task", StringComparison.OrdinalIgnoreCase);
            // Calls count only when their type is the task POU call type and the name matches;
            // tasks only when they are task objects with the name prefix.
            bool isCall = _taskPouCallObjectObjectType.IsAssignableFrom(mos.ObjectType)
                          && mos.Name.Equals("IEC61850_ServerPRG", StringComparison.OrdinalIgnoreCase);

            return isTask || isCall;
        }

        /// <summary>
        /// Starts at the object's node and walks up through its parents; true if that node or any
        /// ancestor is the generated folder, false if the object has no node.
        /// </summary>
        private static bool IsIec61850GeneratedCode(int projectHandle, Guid objectGuid)
        {
            var structure = (SystemInstances.ObjectMgr as IObjectManager8).GetProjectStructure(projectHandle) as IProjectStructure6;
            var node = structure.FindNode(objectGuid, true);
            while (node != null)
            {
                if (IsIec61850Folder(node))
                {
                    return true;
                }

                node = node.ParentNode;
            }

            return false;
        }

        #endregion

        #region Private Methods

        [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1001:CommasMustBeSpacedCorrectly", Justification = "TODO: Fix and remove this when possible.")]
        private void OnAllSystemInstancesCreated(object sender, EventArgs e)
        {
            // Register event to check compile dependency
            var eventManager = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IEventManager>();
            // The compile, save and login handlers act on a pending request; the four object
            // handlers below only raise it.
            eventManager.OnBeforeCompile += this.OnBeforeCompile;
            SystemInstances.OnlineMgr.BeforeApplicationLogin += this.OnBeforeApplicationLogin;
            SystemInstances.ObjectMgr.ObjectAdded += this.OnObjectAdded;
            SystemInstances.ObjectMgr.ObjectModified += this.OnObjectModified;
            SystemInstances.ObjectMgr.ObjectRemoving += this.OnObjectRemoving;
            SystemInstances.ObjectMgr.ObjectRenaming += this.OnObjectRenaming;
            SystemInstances.ObjectMgr.ProjectSaving += this.OnProjectSaving;

            // It would be better if the IEC 61850 file is send to the target together with the compiled really
            // application. At the moment it is not easy to create a dependency for this, but sometimes it could
            // help the customer when downloading.
            var commandManager = SystemInstances.Engine.CommandManager as ICommandManager7;
            // These three handlers set _isOverLoginCommand to true when the login command starts
            // and back to false when it ends or throws; other commands leave it unchanged.
            commandManager.CommandExecuting += (object s, CommandExecutingEventArgs args) => this.UpdateLoginCommandState(args, true);
            commandManager.CommandExecuted += (object s, CommandExecutedEventArgs args) => this.UpdateLoginCommandState(args, false);
            commandManager.CommandRaisedException += (object s, CommandExceptionEventArgs args) => this.UpdateLoginCommandState(args, false);

            // Catch project load or if it's changed
            SystemInstances.Engine.Projects.PrimaryProjectSwitched += this.OnPrimaryProjectSwitched;

            // Verify if static properties are filled
            if (_taskPouCallObjectObjectType == null)
            {
                // The type is static and shared by all instances, so the factory is created only
                // the first time this handler runs.
                var objectFactory =
                    ComponentManager.Singleton.CreateInstance<IObjectFactory>(CodeBase.Guids.ObjectGuids.TaskPOUCallObjectFactoryGuid);

                _taskPouCallObjectObjectType = objectFactory.ObjectType;
            }
        }

        private void UpdateLoginCommandState(AbstractCommandExecutionEventArgs e, bool value)
        {
            if (e.CommandGuid == CodeBase.Guids.CommandGuids.LogOnCommandGuid)
            {
                _isOverLoginCommand = value;
            }
        }

        /// <summary>
        /// Example: opening the first project (null to project) sets true; switching from project A
        /// to project B, or closing, sets false.
        /// </summary>
        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            _isProjectLoaded = (oldProject == null) && (newProject != null);
        }

        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            this.EvaluateIfRequestGenerateCode(e.ProjectHandle, e.ObjectGuid);
        }

        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            this.EvaluateIfRequestGenerateCode(e.ProjectHandle, e.ObjectGuid);
        }

        private void OnObjectRemoving(object sender, ObjectCancelEventArgs e)
        {
            this.EvaluateIfRequestGenerateCode(e.ProjectHandle, e.ObjectGuid);
        }

        [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes", Justification = "No special exception type is needed here")]
        private void OnObjectRenaming(object sender, ObjectRenamingEventArgs e)
        {
            // Generated tasks and calls are recognised by name, and folder content by its parent
            // folder, so the rename is refused by cancelling the event with an exception.
            if (IsIec61850GeneratedCode(e.ProjectHandle, e.ObjectGuid) || IsIec61850GeneratedTask(e.ProjectHandle, e.ObjectGuid))
            {
                e.Cancel(new Exception(Strings.Iec61850GenerateCode_CannotRename));
            }
        }

        private void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            this.Generate61850CodeIfRequested();
        }

        private void OnProjectSaving(object sender, ProjectSavingEventArgs e)
        {
            // The Iec61850 event is generate here for be compiled targeting the association of POUs
            this.Generate61850CodeIfRequested();
        }

        private void OnBeforeApplicationLogin(object sender, OnlineCancelEventArgs e)
        {
            // It would be better if the IEC 61850 file is send to the target together with the compiled really
            // application. At the moment it is not easy to create a dependency for this, but sometimes it could
            // help the customer when downloading.
            // Sometimes, however, it is necessary to compile automatically first to generate all depending files.
            // In order to do this, this is tested here whether changes have been made, which affect an IEC 61850
            // generation, even if no compiling was done. If so, the compilation is started in advance.
            var serverIec61850Instance = GenerateCode.Iec61850ServerInstance;
            // Without a server device nothing is saved or generated here; a pending removal waits
            // for the next compile or save.
            if (serverIec61850Instance != null)
            {
                // Force save project
                var editor = SystemInstances.Engine.EditorManager.GetCurrentEditor(serverIec61850Instance.ProjectHandle, serverIec61850Instance.ObjectGuid);
                if (editor != null)
                {
                    // Saves the open editor of the server device, so its unsaved edits are in the
                    // object before generation reads it.
                    editor.Save(true);
                }

                // Ensure all Iec61850 is generated before compiles and download
                Generate61850CodeIfRequested();
            }
        }

        /// <summary>
        /// Example: with a project loaded, an edit to the server device during login raises
        /// nothing, but an edit to a POU inside the generated folder always does.
        /// </summary>
        private void EvaluateIfRequestGenerateCode(int projectHandle, Guid objectGuid)
        {
            // Evaluate compile needed for generating Iec61850 code
            var mos = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            if (_isProjectLoaded && ((IsIec61850ServerDevice(mos) && !_isOverLoginCommand) || IsIec61850GeneratedCode(projectHandle, objectGuid) || IsIec61850GeneratedTask(mos)))
            {
                _requestGenerateCode = true;
            }
        }

        /// <summary>
        /// With no primary project the request is still cleared, so it is dropped rather than kept
        /// for later.
        /// </summary>
        private void Generate61850CodeIfRequested()
        {
            if (_requestGenerateCode)
            {
                if (SystemInstances.Engine.Projects.PrimaryProject != null)
                {
                    if (Iec61850ServerInstance != null)
                    {
                        GenerateIec61850Code();
                    }
                    else
                    {
                        RemoveIec61850Code();
                    }
                }

                _requestGenerateCode = false;
            }
        }

        #endregion
    }
}
