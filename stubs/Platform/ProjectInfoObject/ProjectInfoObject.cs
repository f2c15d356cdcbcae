// Stand-in for the platform's project information object (a plug-in this repo holds only the
// interfaces of): the values of a project by key (its title, version, company, default namespace
// and the like), stored with the project under the object guid {11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectInfoObject
{
    [TypeGuid("{085afe48-c5d8-4ea5-ab0d-b35701fa6009}")]
    public class ProjectInfoObject : GenericObject2, IProjectInfoObject
    {
        public static readonly Guid ObjectGuid = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");

        [DefaultSerialization("Values")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private Dictionary<string, object> _values = new Dictionary<string, object>();

        public string[] Keys
        {
            get { return _values.Keys.ToArray(); }
        }

        public object GetValue(string stKey)
        {
            object value;
            return _values.TryGetValue(stKey, out value) ? value : null;
        }

        public void PutValue(string stKey, object value)
        {
            _values[stKey] = value;
        }

        public bool ContainsValue(string stKey)
        {
            return _values.ContainsKey(stKey);
        }

        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        public IMetaObject MetaObject { get; set; }

        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return null; }
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return null; }
        }

        public bool CanRename
        {
            get { return false; }
        }

        public bool CheckName(string stName)
        {
            return true;
        }

        public void HandleRenamed()
        {
        }

        /// <summary>The project information stands at the top level.</summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            return parentObject == null;
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            return false;
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return parentObject == null && (childObjects == null || childObjects.Length == 0) ? 0 : 1;
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return null;
        }

        public string GetPositionText(long nPosition)
        {
            return null;
        }
    }
}
