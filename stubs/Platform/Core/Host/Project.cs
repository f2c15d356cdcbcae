// Stand-in for the platform's project: a handle, a file path, its attributes and state. Its objects
// live in the object manager, which also saves and loads them (ProjectFile). A project opened
// read-only is never written to the file it was read from; one opened with one application has it active.
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Host
{
    public class Project : IProject6
    {
        readonly ProjectList _owner;
        Guid[] _attributes;
        string _path;
        string _readOnlyPath;
        bool _bDirty;
        Guid _activeApplication;

        internal Project(ProjectList owner, int nHandle, string path, Guid[] attributes)
        {
            _owner = owner;
            Handle = nHandle;
            _path = path;
            _attributes = attributes;
            Id = Guid.NewGuid().ToString();
            if (HasAttribute(ProjectAttributes.ReadOnly))
                _readOnlyPath = path;
        }

        public int Handle { get; private set; }

        public string Id { get; set; }

        public string Path
        {
            get { return _path; }
            set
            {
                _path = value;
                if (PathChanged != null)
                    PathChanged(this);
            }
        }

        public bool Primary
        {
            get { return _owner.PrimaryProject == this; }
        }

        /// <summary>A library project is never the primary one.</summary>
        public bool Library
        {
            get { return HasAttribute(ProjectAttributes.Library) || HasAttribute(ProjectAttributes.CompiledLibrary); }
        }

        public bool Dirty
        {
            get { return _bDirty; }
        }

        public Guid ActiveApplication
        {
            get { return _activeApplication; }
            set
            {
                _activeApplication = value;
                if (ActiveApplicationChanged != null)
                    ActiveApplicationChanged(this);
            }
        }

        public ISVNode[] SelectedSVNodes { get; set; } = new ISVNode[0];

        public bool ExplicitlySaved { get; set; }

        public bool ContainsObjects
        {
            get
            {
                IObjectManager manager = SystemInstances.ObjectMgr;
                return manager != null && manager.GetAllObjects(Handle).Length > 0;
            }
        }

        public event ProjectChangedEventHandler ActiveApplicationChanged;

        public event ProjectChangedEventHandler PathChanged;

        public event ProjectChangedEventHandler DirtyChanged;

        public event Action<IProject> WriteProtectionModeChanged;

        public bool HasAttribute(Guid attribute)
        {
            return _attributes.Contains(attribute);
        }

        public void SetDirty()
        {
            if (_bDirty)
                return;
            _bDirty = true;
            if (DirtyChanged != null)
                DirtyChanged(this);
        }

        /// <summary>Stores the edits of the project's open editors, then writes the project; a read-only project refuses its own file.</summary>
        public bool Save()
        {
            if (_readOnlyPath != null && string.Equals(System.IO.Path.GetFullPath(_path), _readOnlyPath, StringComparison.Ordinal))
                throw new ProjectSaveException(string.Format("The project {0} is opened read-only.", _path));
            Views.IFrame frame = SystemInstances.Engine.Frame;
            if (frame != null)
                foreach (Views.IEditorView view in frame.GetEditorViews().Where(v => v.ProjectHandle == Handle))
                    view.Save(true);
            ProjectFile.Save(this);
            if (_readOnlyPath != null)
                MakeWriteable(ProjectWriteProtectionMode.ReadOnly);
            _bDirty = false;
            if (DirtyChanged != null)
                DirtyChanged(this);
            return true;
        }

        public bool Save(Profile profile, string stProfileName)
        {
            return Save();
        }

        /// <summary>Reads the project's objects; an application that is the project's only one (a device application aside) is the active one.</summary>
        internal void Load()
        {
            ProjectFile.Load(this);
            IObjectManager manager = SystemInstances.ObjectMgr;
            Guid[] applications = manager.GetAllObjects(Handle).Where(g => typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(manager.GetMetaObjectStub(Handle, g).ObjectType)
                && !typeof(ApplicationObject.IDeviceApplication).IsAssignableFrom(manager.GetMetaObjectStub(Handle, g).ObjectType)).ToArray();
            if (applications.Length == 1)
                ActiveApplication = applications[0];
        }

        /// <summary>A new primary project gets its hidden workspace object, which keeps the project's options.</summary>
        internal void Create()
        {
            ProjectFile.Create(this);
            if (!HasAttribute(ProjectAttributes.Primary) || Library)
                return;
            IObjectManager manager = SystemInstances.ObjectMgr;
            manager.AddObject(Handle, Guid.Empty, WorkspaceObject.WorkspaceObject.ObjectGuid, new WorkspaceObject.WorkspaceObject(), "Workspace", -1);
            manager.GetUndoManager(Handle).Clear();
        }

        public bool Close()
        {
            ProjectFile.Close(this);
            _owner.Remove(this);
            return true;
        }

        /// <summary>The object with the guid in this project, or null.</summary>
        public IMetaObject Find(Guid objectGuid, bool bToModify)
        {
            IObjectManager manager = SystemInstances.ObjectMgr;
            if (manager == null || !manager.ExistsObject(Handle, objectGuid))
                return null;
            return bToModify ? manager.GetObjectToModify(Handle, objectGuid) : manager.GetObjectToRead(Handle, objectGuid);
        }

        public IMetaObject GetObject(object objectGuid, bool bToModify)
        {
            return Find((Guid)objectGuid, bToModify);
        }

        public void SelectSVNode(ISVNode2 node, bool bAdd)
        {
            SelectedSVNodes = bAdd && SelectedSVNodes != null ? SelectedSVNodes.Concat(new ISVNode[] { node }).ToArray() : new ISVNode[] { node };
        }

        public ProjectWriteProtectionMode GetWriteProtectionMode()
        {
            return _readOnlyPath != null ? ProjectWriteProtectionMode.ReadOnly : ProjectWriteProtectionMode.Generally;
        }

        public void MakeWriteable(ProjectWriteProtectionMode mode)
        {
            if (_readOnlyPath == null || (mode & ProjectWriteProtectionMode.ReadOnly) == 0)
                return;
            _readOnlyPath = null;
            _attributes = _attributes.Where(a => a != ProjectAttributes.ReadOnly).ToArray();
            if (WriteProtectionModeChanged != null)
                WriteProtectionModeChanged(this);
        }

        public void SetReadOnlyAttribute()
        {
            if (_readOnlyPath != null)
                return;
            _readOnlyPath = System.IO.Path.GetFullPath(_path);
            _attributes = _attributes.Concat(new[] { ProjectAttributes.ReadOnly }).ToArray();
            if (WriteProtectionModeChanged != null)
                WriteProtectionModeChanged(this);
        }

        public void GetProfile(out Profile profile, out string stProfileName)
        {
            profile = ComponentManager.Singleton.ActiveProfile as Profile;
            stProfileName = ComponentManager.Singleton.ActiveProfileName;
        }
    }
}
