// Stand-in for the platform's project: a handle, a file path, its attributes and state. Its objects
// live in the object manager, which also saves and loads them (ProjectFile).
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Host
{
    public class Project : IProject4
    {
        readonly ProjectList _owner;
        readonly Guid[] _attributes;
        string _path;
        bool _bDirty;
        Guid _activeApplication;

        internal Project(ProjectList owner, int nHandle, string path, Guid[] attributes)
        {
            _owner = owner;
            Handle = nHandle;
            _path = path;
            _attributes = attributes;
            Id = Guid.NewGuid().ToString();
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

        public ISVNode[] SelectedSVNodes { get; set; }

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

        public bool Save()
        {
            ProjectFile.Save(this);
            _bDirty = false;
            if (DirtyChanged != null)
                DirtyChanged(this);
            return true;
        }

        public bool Save(Profile profile, string stProfileName)
        {
            return Save();
        }

        internal void Load()
        {
            ProjectFile.Load(this);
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

        public void GetProfile(out Profile profile, out string stProfileName)
        {
            profile = ComponentManager.Singleton.ActiveProfile as Profile;
            stProfileName = ComponentManager.Singleton.ActiveProfileName;
        }
    }
}
