// Stand-in for the script engine's object wrapper (the script engine is not in the repo): an object
// of a project as scripts see it, known by the project and the object's guid.
using System;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ScriptObject : IScriptObject
    {
        public ScriptObject(IExtendedObject<IScriptProject> project, Guid objectGuid)
        {
            if (project == null)
                throw new ArgumentNullException("project");
            this.project = project;
            guid = objectGuid;
            Extender = new Extended(this);
        }

        public IExtendedObject<IScriptProject> project { get; private set; }

        public Guid guid { get; private set; }

        public int handle
        {
            get { return project.BaseObject.handle; }
        }

        /// <summary>The object as scripts are handed it.</summary>
        public IExtendedObject<IScriptObject> Extender { get; private set; }

        public string get_name(bool bFull)
        {
            return SystemInstances.ObjectMgr.GetMetaObjectStub(handle, guid).Name;
        }

        public override bool Equals(object obj)
        {
            IScriptObject other = obj as IScriptObject;
            return other != null && other.guid == guid && other.handle == handle;
        }

        public override int GetHashCode()
        {
            return guid.GetHashCode() ^ handle;
        }

        private class Extended : IExtendedObject<IScriptObject>
        {
            internal Extended(IScriptObject baseObject)
            {
                BaseObject = baseObject;
            }

            public IScriptObject BaseObject { get; private set; }
        }
    }
}
