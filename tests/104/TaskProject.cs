/*
 * Base class for tests that need a project holding a PLC logic object with an application below
 * it. The constructor creates the project in a new temporary folder and adds both objects. Dispose
 * closes the project and deletes the folder. Add, Read and Modify all go through the object
 * manager with this project's handle.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace Tests.P104
{
    /// <summary>A task configuration with its tasks below an application of a project of the engine.</summary>
    public abstract class TaskProject : IDisposable
    {
        internal const string TASK_CONFIG_FACTORY = "{9200B7D9-4FDA-49C7-A3FC-247F8583EC00}";
        internal const string TASK_FACTORY = "{85CD3739-6B96-4871-BAD5-757FD18A5605}";

        /// <summary>
        /// Unique per instance, so no two test instances share a folder.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "104-" + Guid.NewGuid().ToString("N"));
        internal readonly IObjectManager _om = SystemInstances.ObjectMgr;
        internal readonly Guid _app;
        internal IProject _project;

        protected TaskProject()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
            Guid plcLogic = Add(Guid.Empty, "Plc Logic", "{40b404f9-e5dc-42c6-907f-c89f4a517386}");
            _app = Add(plcLogic, "App", "{ECADC42E-716E-4ff3-A93C-0CD143F9743F}");
        }

        public virtual void Dispose()
        {
            if (_project != null)
                _project.Close();
            Directory.Delete(_folder, true);
        }

        /// <summary>Adds an object made by its factory, as the add-object command does.</summary>
        internal Guid Add(Guid parent, string stName, string stFactoryOrTypeGuid)
        {
            return Add(_project.Handle, parent, stName, stFactoryOrTypeGuid);
        }

        /// <summary>Adds an object made by its factory to that project, as the add-object command does.</summary>
        internal static Guid Add(int projectHandle, Guid parent, string stName, string stFactoryOrTypeGuid)
        {
            // The guid may name a factory or the object type itself. A factory makes the object
            // with Create and gets ObjectCreated once it is in the tree; any other instance is
            // added as it is.
            object created = ComponentManager.Singleton.CreateInstance(new Guid(stFactoryOrTypeGuid));
            var factory = created as IObjectFactory;
            Guid guid = SystemInstances.ObjectMgr.AddObject(projectHandle, parent, Guid.NewGuid(), factory != null ? factory.Create() : (IObject)created, stName, -1);
            if (factory != null)
                factory.ObjectCreated(projectHandle, guid);
            return guid;
        }

        internal T Read<T>(Guid guid)
        {
            return (T)_om.GetObjectToRead(_project.Handle, guid).Object;
        }

        /// <summary>
        /// The change is applied to the object got for modification and then stored with SetObject,
        /// so a later Read sees it.
        /// </summary>
        internal void Modify<T>(Guid guid, Action<T> change)
        {
            IMetaObject mo = _om.GetObjectToModify(_project.Handle, guid);
            change((T)mo.Object);
            _om.SetObject(mo, true, null);
        }
    }
}
