/*
 * Performs project-level actions through the platform's system instances. These create typed
 * objects under an application, add data types with their declaration text, run a clean of the
 * language model, and move the project to the newest compiler while saving the application options
 * into the workspace object. It also finds the task configuration object and lists its user tasks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.WorkspaceObject;
using CodeBase.Extensions;
using CodeBase.Guids;

namespace CodeBase.Helper
{
    public static class ElreviaHelper
    {
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "The parameter name is correct.")]
        public static void AddDutToProject(int projectHandle, Guid applicationGuid, string dutName, string content)
        {
            IMetaObject folderMo = CreateAndAddObject(projectHandle, ObjectGuids.DutObjectFactoryGuid, applicationGuid, dutName);

            // The declaration text is set on a modifiable copy, and that copy's meta object is
            // then saved to store the change.
            IDUTObject dut = folderMo.GetModifyCopy().Object as IDUTObject;
            (dut.Interface as ITextVarDeclObject).TextDocument.Text = content;
            dut.MetaObject.Save(true, null);
        }

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "The parameter name is correct.")]
        public static IMetaObject CreateAndAddObject(int projectHandle, Guid objectFactoryGuid, Guid applicationGuid, string objectName)
        {
            IObject newObject = SystemInstances.ObjectMgr.ObjectFactoryManager.GetFactory(objectFactoryGuid).Create();
            Guid objId = Guid.NewGuid();
            // Each call uses a fresh Guid, so calling twice with the same name adds two separate
            // objects. The object is then read back by that Guid.
            SystemInstances.ObjectMgr.AddObject(projectHandle, applicationGuid, objId, newObject, objectName, -1);
            return SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, objId);
        }

        public static void ClearLanguageModel()
        {
            SystemInstances.Engine.CommandManager.GetCommand(CommandGuids.CleanAllCommandGuid).ExecuteBatch(new[] { "--force" });
        }

        public static void UpdateCompiler(IProject project)
        {
            var versiionManager = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<ICompilerVersionManager2>();
            Version maxVersion = new Version("0.0.0.0");
            foreach (Version availableVersion in versiionManager.AvailableCompilerVersions)
            {
                if (availableVersion > maxVersion)
                    maxVersion = availableVersion;
            }

            var visManager = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IVisualizationProfileManager2>();

            if (visManager.AvailableProfiles.Any())
            {
                // An already active profile is kept, and the first available profile is used only
                // when none is active.
                visManager.ActiveProfile = visManager.ActiveProfile ?? visManager.AvailableProfiles.FirstOrDefault();
            }

            versiionManager.SetCompilerVersion(maxVersion);

            ClearLanguageModel();
            IMetaObject workspaceMo =
                SystemInstances.ObjectMgr.GetObjectToModify(project.Handle, ObjectGuids.WorkspaceObjectGuid);

            // The application options are serialized only after the compiler version and profile
            // are set, and then copied into the workspace object. MemoryStream.ToArray still
            // returns the data after the stream is closed.
            var optionsMemoryStream = new MemoryStream();
            SystemInstances.OptionStorage.Save(OptionRoot.Application, optionsMemoryStream);
            optionsMemoryStream.Close();
            optionsMemoryStream.Dispose();
            ((IWorkspaceObject)workspaceMo.Object).OptionData = optionsMemoryStream.ToArray();

            SystemInstances.ObjectMgr.SetObject(workspaceMo, true, null);
        }

        public static IMetaObjectStub GetTaskContainer(int projectHandle)
        {
            foreach (Guid id in SystemInstances.ObjectMgr.GetAllObjects(projectHandle))
            {
                IMetaObjectStub metaObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, id);
                // Returns the first object whose type implements ITaskConfigObject, in the order
                // GetAllObjects yields them.
                if (typeof(ITaskConfigObject).IsAssignableFrom(metaObjectStub.ObjectType))
                    return metaObjectStub;
            }

            throw new InvalidOperationException("The project has no task container.");
        }

        public static IEnumerable<ITaskObject> GetTasks(IMetaObjectStub taskContainer)
        {
            // The method is a lazy iterator, so nothing is read until it is enumerated, and a null
            // container gives an empty sequence.
            if (taskContainer != null)
            {
                foreach (Guid taskId in taskContainer.SubObjectGuids)
                {
                    IMetaObject task = SystemInstances.ObjectMgr.GetObjectToRead(taskContainer.ProjectHandle, taskId);
                    string taskName = task.Name;

                    // Ordinal, case-sensitive filters skip "Configuration", "VISU_TASK" and
                    // "AlarmManagerTask" by exact name, plus names starting with the two listed
                    // prefixes. A sub-object that is not an ITaskObject comes out as null.
                    if (string.CompareOrdinal(taskName, "Configuration") != 0
                        && !taskName.StartsWith("ATModbus", StringComparison.Ordinal)
                        && !taskName.StartsWith("ATPid11efa6fa_", StringComparison.Ordinal)
                        && !taskName.Equals("VISU_TASK", StringComparison.Ordinal)
                        && !taskName.Equals("AlarmManagerTask", StringComparison.Ordinal))
                    {
                        yield return task.Object as ITaskObject;
                    }
                }
            }
        }
    }
}
