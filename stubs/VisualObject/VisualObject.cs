// Stand-in for the platform's visual object plug-in: a visualization of a project, the ordered
// list of its visual elements (114's VisualElemList) and the text of its interface declaration,
// stored with the object (the lines of the interface numbered by the object's id generator).
// Element ids and instance names are handed out from counters kept with the object. Its hotkey
// configuration (HotkeysConfiguration: its hotkeys, each a key, modifiers and an action) is stored
// with it. Its language model is one function block by the visualization's name, under the guid of
// its inputs function block (kept with the object): the interface's declarations and an instance
// of each element of the list (its instance name and type).
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    [TypeGuid("{6A9C5D3E-2B71-4F08-9E4A-C1D7B3F52A86}")]
    [StorageVersion("3.3.0.0")]
    public class VisualObject : GenericObject2, IVisualObject5, ILanguageModelProvider
    {
        /// <summary>The text document of the platform's text document plug-in (051).</summary>
        static readonly Guid TEXT_DOCUMENT = new Guid("{F3878285-8E4F-490b-BB1B-9ACBB7EB04DB}");

        [DefaultSerialization("VisualElemList")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private VisualElemList _visualElemList = new VisualElemList();

        [DefaultSerialization("Interface")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private ITextDocument _interface = (ITextDocument)ComponentManager.Singleton.CreateInstance(TEXT_DOCUMENT);

        [DefaultSerialization("Hotkeys")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private HotkeysConfiguration _hotkeys = new HotkeysConfiguration();

        private IdGenerator _idGen = new IdGenerator();

        [DefaultSerialization("InputsFBGuid")]
        [StorageVersion("3.3.0.0")]
        private Guid _gdInputsFB = Guid.NewGuid();

        [DefaultSerialization("ProfileCompatibilityId")]
        [StorageVersion("3.3.0.0")]
        private long _nProfileCompatibilityId;

        [DefaultSerialization("NextElementId")]
        [StorageVersion("3.3.0.0")]
        private int _nNextElementId;

        [DefaultSerialization("NextInstance")]
        [StorageVersion("3.3.0.0")]
        private int _nNextInstance;

        public VisualObject()
        {
            _interface.SetUniqueIdGenerator(_idGen);
        }

        [DefaultSerialization("UniqueIdGenerator")]
        [StorageVersion("3.3.0.0")]
        private string UniqueIdGeneratorString
        {
            get { return _idGen.StoreToString(); }
            set { _idGen.RestoreFromString(value); }
        }

        public override void AfterDeserialize()
        {
            base.AfterDeserialize();
            _interface.SetUniqueIdGenerator(_idGen);
        }

        public override void AfterClone()
        {
            base.AfterClone();
            _idGen = new IdGenerator();
            _idGen.RestoreFromString(UniqueIdGeneratorString);
            _interface.SetUniqueIdGenerator(_idGen);
        }

        public IMetaObject MetaObject { get; set; }

        public IVisualElemList VisualElemList
        {
            get { return _visualElemList; }
        }

        /// <summary>The extent of the elements, from the origin.</summary>
        public Size Size
        {
            get
            {
                var size = Size.Empty;
                var rect = new Rectangle();
                for (int i = 0; i < _visualElemList.Count; i++)
                {
                    _visualElemList.GetVisualElem(i).GetRect(ref rect, true, true);
                    size = new Size(Math.Max(size.Width, rect.Right), Math.Max(size.Height, rect.Bottom));
                }
                return size;
            }
        }

        /// <summary>The application the visualization sits below; empty in a library or a POU pool.</summary>
        public Guid ApplicationGuid
        {
            get
            {
                Guid parent = MetaObject == null ? Guid.Empty : MetaObject.ParentObjectGuid;
                while (parent != Guid.Empty)
                {
                    IMetaObjectStub mos = SystemInstances.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, parent);
                    if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                        return parent;
                    parent = mos.ParentObjectGuid;
                }
                return Guid.Empty;
            }
        }

        public ITextDocument Interface
        {
            get { return _interface; }
        }

        /// <summary>A new instance name for an element of this visualization at each read.</summary>
        public string UniqueIdentifier
        {
            get { return "GenElemInst_" + ++_nNextInstance; }
        }

        public long ProfileCompatibilityId
        {
            get { return _nProfileCompatibilityId; }
            set { _nProfileCompatibilityId = value; }
        }

        /// <summary>A new element id of this visualization at each read.</summary>
        public int UniqueId
        {
            get { return _nNextElementId++; }
        }

        public IHotkeysConfiguration Hotkeys
        {
            get { return _hotkeys; }
        }

        public ILanguageModelGuidInfo LanguageModelGuidInfo
        {
            get { return new GuidInfo(this); }
        }

        /// <summary>The function block of the visualization: its interface and its elements' instances.</summary>
        public string GetLanguageModel()
        {
            string stName = MetaObject == null ? "Visualization" : MetaObject.Name;
            var stInterface = new System.Text.StringBuilder("FUNCTION_BLOCK " + stName + "\n" + _interface.Text + "\nVAR\n");
            foreach (IVisualElem elem in _visualElemList)
                stInterface.Append("\t" + elem.InstanceName + " : " + elem.TypeName + ";\n");
            stInterface.Append("END_VAR\n");
            var writer = new StringWriter();
            using (var xml = new XmlTextWriter(writer))
            {
                xml.WriteStartElement("language-model");
                xml.WriteAttributeString("application-id", ApplicationGuid.ToString());
                xml.WriteAttributeString("object-id", MetaObject == null ? Guid.Empty.ToString() : MetaObject.ObjectGuid.ToString());
                xml.WriteStartElement("pou");
                xml.WriteAttributeString("id", XmlConvert.ToString(_gdInputsFB));
                xml.WriteAttributeString("name", stName);
                xml.WriteElementString("interface", stInterface.ToString());
                xml.WriteElementString("body", string.Empty);
                xml.WriteEndElement();
                xml.WriteEndElement();
            }
            return writer.ToString();
        }

        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return null; }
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
            return !string.IsNullOrEmpty(stName);
        }

        public void HandleRenamed()
        {
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            return true;
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            return false;
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return childObjects == null || childObjects.Length == 0 ? 0 : -1;
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return null;
        }

        public string GetPositionText(long nPosition)
        {
            return null;
        }

        /// <summary>The language model guids of the visualization: that of its inputs function block.</summary>
        private class GuidInfo : ILanguageModelGuidInfo, IVisualizationLanguageModelGuidInfo2
        {
            readonly VisualObject _owner;

            public GuidInfo(VisualObject owner)
            {
                _owner = owner;
            }

            public Guid VisuInputsFBGuid
            {
                get { return _owner._gdInputsFB; }
            }

            /// <summary>A new guid (the visualization's copy had kept that of its original).</summary>
            public void Update()
            {
                _owner._gdInputsFB = Guid.NewGuid();
            }

            public void AssureAllNecessaryGuidsAvailable()
            {
                if (_owner._gdInputsFB == Guid.Empty)
                    Update();
            }
        }

        /// <summary>The ids of the interface's lines.</summary>
        private class IdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
        {
        }
    }
}
