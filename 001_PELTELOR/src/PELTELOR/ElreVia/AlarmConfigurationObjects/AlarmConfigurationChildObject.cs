using System;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// The base of the objects below an alarm configuration (alarm classes, alarm groups, alarm
    /// storages): they stand below the configuration, hold no objects and are named like
    /// identifiers, because the generated code is named after them.
    /// </summary>
    public abstract class AlarmConfigurationChildObject : GenericObject2, IObject
    {
        /// <summary>The namespace of the alarm configuration's children: their names are unique among them.</summary>
        private static readonly Guid GUID_NAMESPACE = new Guid("{0A420602-4A04-4136-8D56-A969558BDCDA}");

        private static readonly Regex s_identifier = new Regex("^[A-Za-z_][A-Za-z0-9_]*$");

        [NonSerialized]
        private IMetaObject _metaObject;

        private LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

        /// <summary>
        /// An identifier of the language: a letter or underscore, then letters, digits or
        /// underscores, with no two underscores in a row.
        /// </summary>
        public static bool IsValidObjectName(string stName)
        {
            return !string.IsNullOrEmpty(stName) && s_identifier.IsMatch(stName) && !stName.Contains("__");
        }

        public IMetaObject MetaObject
        {
            get { return _metaObject; }
            set { _metaObject = value; }
        }

        /// <summary>
        /// Makes compiler messages of the following code refer to this object.
        /// </summary>
        public string MessageGuidPragma
        {
            get { return string.Format("{{messageguid '{0}'}}\n", _metaObject == null ? Guid.Empty : _metaObject.ObjectGuid); }
        }

        public Guid Namespace
        {
            get { return GUID_NAMESPACE; }
        }

        public virtual IEmbeddedObject[] EmbeddedObjects
        {
            get { return new IEmbeddedObject[0]; }
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return _idGen; }
        }

        public bool CanRename
        {
            get { return true; }
        }

        public bool CheckName(string stName)
        {
            return IsValidObjectName(stName);
        }

        public virtual void HandleRenamed()
        {
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            return parentObject is IAlarmConfigurationObject;
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            return false;
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return AcceptsParentObject(parentObject) && (childObjects == null || childObjects.Length == 0) ? 0 : -1;
        }

        public virtual string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return string.Empty;
        }

        public virtual string GetPositionText(long nPosition)
        {
            return string.Empty;
        }
    }
}
