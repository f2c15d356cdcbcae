using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// The alarm configuration of an application: it holds the alarm classes, alarm groups (with
    /// their text lists) and the alarm storage, hands out their internal IDs, and generates the
    /// enumerations of the groups and classes and the block that holds an instance of each.
    /// </summary>
    [TypeGuid("{7D1E6A93-2B45-4C8F-9E07-5A3C1F8D2B64}")]
    [StorageVersion("3.4.3.0")]
    public class AlarmConfigurationObject : GenericObject2, IAlarmConfigurationObject, ILanguageModelProvider
    {
        private static readonly Guid GUID_NAMESPACE = new Guid("{4F2A8C61-9D3E-4B07-A5C2-E8B1F6D4A930}");

        [DefaultSerialization("LanguageModelData")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private AlarmConfigurationLanguageModelData _languageModelData = new AlarmConfigurationLanguageModelData();

        [DefaultSerialization("ChildElementUniqueIdGenerator")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string ChildElementUniqueIdGeneratorString
        {
            get { return _childIdGen.StoreToString(); }
            set { _childIdGen.RestoreFromString(value); }
        }

        [NonSerialized]
        private IMetaObject _metaObject;
        private LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();
        private LocalUniqueIdGenerator _childIdGen = new LocalUniqueIdGenerator();

        internal AlarmConfigurationLanguageModelData LanguageModelData
        {
            get { return _languageModelData; }
        }

        public IMetaObject MetaObject
        {
            get { return _metaObject; }
            set { _metaObject = value; }
        }

        public string MessageGuidPragma
        {
            get { return string.Format("{{messageguid '{0}'}}\n", _metaObject == null ? Guid.Empty : _metaObject.ObjectGuid); }
        }

        /// <summary>The generator of the internal IDs of the alarm classes and alarm groups, stored with the configuration.</summary>
        public IUniqueIdGenerator GetChildElementUniqueIdGenerator()
        {
            return _childIdGen;
        }

        /// <summary>Hands the configuration's code on to the language model again.</summary>
        public void PutLanguageModel()
        {
            APEnvironment.LanguageModelMgr.PutLanguageModel(this, true);
        }

        internal AlarmClassObject[] AlarmClasses
        {
            get { return GetChildren<AlarmClassObject>(typeof(IAlarmClassObject)); }
        }

        internal AlarmGroupObject[] AlarmGroups
        {
            get { return GetChildren<AlarmGroupObject>(typeof(IAlarmGroupObject)); }
        }

        private T[] GetChildren<T>(Type type) where T : class
        {
            List<T> children = new List<T>();
            if (_metaObject != null)
            {
                foreach (IObject obj in APEnvironment.ObjectMgrUtilities.GetAllObjects(_metaObject.ProjectHandle, type, _metaObject.ObjectGuid))
                {
                    T child = obj as T;
                    if (child != null)
                        children.Add(child);
                }
            }
            return children.ToArray();
        }

        /// <summary>
        /// The description of the configuration that the controller reads: its classes and groups with
        /// their internal IDs, and the alarms of each group.
        /// </summary>
        public string GetAlarmConfigurationDescription()
        {
            StringWriter sw = new StringWriter();
            using (XmlTextWriter writer = new XmlTextWriter(sw))
            {
                writer.WriteStartElement("alarm-configuration");
                foreach (AlarmClassObject alarmClass in AlarmClasses)
                {
                    writer.WriteStartElement("alarm-class");
                    writer.WriteAttributeString("name", alarmClass.MetaObject.Name);
                    writer.WriteAttributeString("id", XmlConvert.ToString(alarmClass.InternalID));
                    writer.WriteAttributeString("priority", XmlConvert.ToString(alarmClass.Priority));
                    writer.WriteAttributeString("acknowledge", alarmClass.AcknowledgeMethod.ToString());
                    writer.WriteEndElement();
                }
                foreach (AlarmGroupObject alarmGroup in AlarmGroups)
                {
                    writer.WriteStartElement("alarm-group");
                    writer.WriteAttributeString("name", alarmGroup.MetaObject.Name);
                    writer.WriteAttributeString("id", XmlConvert.ToString(alarmGroup.InternalID));
                    foreach (IAlarm alarm in alarmGroup.Alarms)
                    {
                        writer.WriteStartElement("alarm");
                        writer.WriteAttributeString("id", alarm.ID);
                        writer.WriteAttributeString("internal-id", XmlConvert.ToString(alarm.InternalID));
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            return sw.ToString();
        }

        /// <summary>
        /// The image pools whose images the display options of the classes show; the stand-in of the
        /// image pools is not in this repository, so no display option finds one.
        /// </summary>
        public ICollection<IReferencedImagePool> GetImagePoolsReferencedByDisplayOptions()
        {
            return new List<IReferencedImagePool>();
        }

        /// <summary>
        /// The enumerations of the groups' IDs and of the internal IDs of classes and groups, and the
        /// block with an instance of each class and group.
        /// </summary>
        public string GetLanguageModel()
        {
            List<List<string>> codeTables = new List<List<string>>();
            AlarmGroupObject[] groups = AlarmGroups;
            AlarmClassObject[] classes = AlarmClasses;
            StringWriter sw = new StringWriter();
            using (XmlTextWriter writer = new XmlTextWriter(sw))
            {
                writer.WriteStartElement("language-model");
                IMetaObjectStub application = APEnvironment.ObjectMgrUtilities.FindOwningObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid, typeof(IApplicationObject));
                if (application != null)
                    writer.WriteAttributeString("application-id", application.ObjectGuid.ToString());
                writer.WriteAttributeString("object-id", _metaObject.ObjectGuid.ToString());
                writer.WriteRaw(new AlarmGroupEnumGenerator(this, groups, string.Empty).GenerateCode(codeTables));
                writer.WriteRaw(new AlarmGroupInternalEnumGenerator(this, groups, string.Empty).GenerateCode(codeTables));
                writer.WriteRaw(new AlarmClassInternalEnumGenerator(this, classes, string.Empty).GenerateCode(codeTables));
                writer.WriteRaw(new AlarmConfigurationSTCodeGenerator(this, classes, groups).GenerateCode());
                writer.WriteEndElement();
            }
            return sw.ToString();
        }

        public Guid Namespace
        {
            get { return GUID_NAMESPACE; }
        }

        public IEmbeddedObject[] EmbeddedObjects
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
            return AlarmConfigurationChildObject.IsValidObjectName(stName);
        }

        public void HandleRenamed()
        {
        }

        /// <summary>The configuration stands below an application.</summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            return parentObject is IApplicationObject;
        }

        /// <summary>It holds alarm classes, alarm groups, alarm storages and the groups' text lists.</summary>
        public bool AcceptsChildObject(Type childObjectType)
        {
            return typeof(IAlarmClassObject).IsAssignableFrom(childObjectType) || typeof(IAlarmGroupObject).IsAssignableFrom(childObjectType)
                || typeof(IAlarmStorageObject).IsAssignableFrom(childObjectType) || typeof(ITextListObject).IsAssignableFrom(childObjectType);
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            if (!AcceptsParentObject(parentObject))
                return -1;
            foreach (IObject child in childObjects ?? new IObject[0])
            {
                if (!AcceptsChildObject(child.GetType()))
                    return -1;
            }
            return 0;
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return string.Empty;
        }

        public string GetPositionText(long nPosition)
        {
            return string.Empty;
        }
    }
}
