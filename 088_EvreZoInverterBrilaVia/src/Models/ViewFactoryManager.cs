/*
 * Builds lookup tables of view factories and editor view factories from the plug-in cache and
 * answers which editor factories can show a given object type. Initialize fills both tables, then
 * LoadDefaultEditorViewFactories reads saved per-type default choices from the options XML. The
 * public setter and the load share one private path that updates the map and rewrites the options.
 * Both reading and writing build their key with MakeTypeString, so the same object and embedded
 * types give the same key on either side.
 */
using System;
using System.Collections;
using System.Xml;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.CFCEditor;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.Utilities;
using EvreZo.Inverter.BrilaVia;

namespace EvreZo.Inverter.BrilaVia.Models
{
    /// <summary>
    /// Factory tables are filled from the ELREVIA plug-in cache; default editor choices are kept as
    /// object-type strings mapped to factory GUIDs and written back to the options after every
    /// change.
    /// </summary>
    class ViewFactoryManager : IViewFactoryManager
    {
        #region Declarations

        /// <summary>
        /// These element and attribute names are used both to write and to read the options XML, so
        /// renaming one stops settings saved under the old name from being matched.
        /// </summary>
        private static readonly string DEFAULT_EDITOR_VIEW_FACTORIES = "DefaultEditorViewFactories";
        private static readonly string DEFAULT_EDITOR_VIEW_FACTORY = "DefaultEditorViewFactory";
        private static readonly string FACTORY = "Factory";
        private static readonly string OBJECT_TYPE = "ObjectType";

        #endregion

        #region Constructor

        /// <summary>
        /// Loads factories and saved defaults at construction; a plug-in that fails to create does
        /// not make construction fail, because Initialize skips it.
        /// </summary>
        public ViewFactoryManager()
        {
            Initialize();
        }

        #endregion

        #region IViewFactoryManager Members

        public Guid[] EditorViewFactories
        {
            get
            {
                if (!_bInitialized)
                {
                    Initialize();
                }

                // The keys are copied into a new array, so callers can hold it while the table
                // changes; its order is the table's key enumeration order.
                Guid[] factories = new Guid[_editorViewFactoryTable.Count];
                _editorViewFactoryTable.Keys.CopyTo(factories, 0);

                return factories;
            }
        }

        public Guid GetDefaultEditorViewFactory(Type objectType,
                                                                     Type[] embeddedObjectTypes)
        {
            if (!_bInitialized)
            {
                Initialize();
            }

            // A type key with no stored entry has no default, and Guid.Empty is returned.
            string stTypeString = MakeTypeString(objectType, embeddedObjectTypes);
            if (!_defaultEditorViewFactories.Contains(stTypeString))
            {
                return Guid.Empty;
            }

            // The stored GUID goes into a one-element list that is checked from the end: it is
            // dropped if its factory comes back null or no longer accepts the types. For example,
            // if the options name a factory that did not load, the list ends empty and Guid.Empty
            // is returned, while the stored entry itself stays in _defaultEditorViewFactories.
            LList<Guid> factories = new LList<Guid>();

            factories.Add(_defaultEditorViewFactories[stTypeString]);

            for (int x = factories.Count - 1; x >= 0; x--)
            {

                IEditorViewFactory factory = GetEditorViewFactory(factories[x]);
                if (factory == null)
                {
                    factories.RemoveAt(x);
                    continue;
                }

                if (!factory.AcceptsObjectType(objectType, embeddedObjectTypes))
                {
                    factories.RemoveAt(x);
                    break;
                }
            }

            if (factories.Count <= 0)
            {
                return Guid.Empty;
            }

            return factories[0];
        }

        public Guid[] GetEditorViewFactories(Type objectType,
                                                                  Type[] embeddedObjectTypes)
        {
            if (!_bInitialized)
            {
                Initialize();
            }

            LList<Guid> result = new LList<Guid>();

            // Every loaded editor factory is asked, so a type may match several GUIDs; the array
            // is empty when none accept.
            foreach (DictionaryEntry entry in _editorViewFactoryTable)
            {
                Guid factoryGuid = (Guid)entry.Key;
                IEditorViewFactory factory = (IEditorViewFactory)entry.Value;

                if (factory.AcceptsObjectType(objectType, embeddedObjectTypes))
                {
                    result.Add(factoryGuid);
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Unlike the other members this does no _bInitialized check; GetDefaultEditorViewFactory
        /// treats a null result as a missing factory.
        /// </summary>
        public IEditorViewFactory GetEditorViewFactory(Guid factoryGuid)
        {

            return _editorViewFactoryTable[factoryGuid];
        }

        public IViewFactory GetViewFactory(Guid factoryGuid)
        {
            return _viewFactoryTable[factoryGuid];
        }

        /// <summary>
        /// Passing Guid.Empty removes the default for these types. Any other GUID is stored without
        /// checking that a factory with it exists or accepts the types, and the options are saved
        /// in either case.
        /// </summary>
        public void SetDefaultEditorViewFactory(Type objectType,
                                                                     Type[] embeddedObjectTypes,
                                                                     Guid factoryGuid)
        {
            if (!_bInitialized)
            {
                Initialize();
            }

            string stTypeString = MakeTypeString(objectType, embeddedObjectTypes);

            SetDefaultEditorViewFactory(stTypeString, factoryGuid);
        }

        public Guid[] ViewFactories
        {
            get
            {
                if (!_bInitialized)
                {
                    Initialize();
                }

                Guid[] factories = new Guid[_viewFactoryTable.Count];
                _viewFactoryTable.Keys.CopyTo(factories, 0);

                return factories;
            }
        }

        /// <summary>
        /// Set only by Initialize, after both tables are filled.
        /// </summary>
        private bool _bInitialized;

        /// <summary>
        /// True while LoadDefaultEditorViewFactories runs, so a nested call made during loading
        /// returns without reading the options again.
        /// </summary>
        private bool _bInLoadDefaultEditorViewFactories;
        /// <summary>
        /// Keys are MakeTypeString results and values are factory GUIDs; this map is exactly what
        /// SaveDefaultEditorViewFactories writes out.
        /// </summary>
        private StringToGuidDictionary _defaultEditorViewFactories = new StringToGuidDictionary();

        private GuidToEditorViewFactoryDictionary _editorViewFactoryTable = new GuidToEditorViewFactoryDictionary();
        private GuidToViewFactoryDictionary _viewFactoryTable = new GuidToViewFactoryDictionary();

        private void Initialize()
        {
            // Asks the plug-in cache for the GUIDs of registered types implementing IViewFactory,
            // looked up by the interface's full type name.
            Guid[] guids = ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(IViewFactory).FullName, null);

            foreach (Guid guid in guids)
            {
                // A factory that fails to create is skipped silently so the rest still load;
                // because the indexer assigns, a repeated GUID keeps the last instance created.
                try
                {
                    IViewFactory viewFactory = (IViewFactory)ComponentManager.Singleton.CreateInstance<IViewFactory>(guid);

                    _viewFactoryTable[guid] = viewFactory;
                }
                catch { }
            }

            // Same pass for editor view factories, into their own table.
            guids = ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(IEditorViewFactory).FullName, null);

            foreach (Guid guid in guids)
            {
                try
                {
                    IEditorViewFactory viewFactory = (IEditorViewFactory)ComponentManager.Singleton.CreateInstance<IEditorViewFactory>(guid);

                    _editorViewFactoryTable[guid] = viewFactory;
                }
                catch { }
            }

            // Set before defaults are loaded, so the flag stays true even if loading the defaults
            // throws.
            _bInitialized = true;

            LoadDefaultEditorViewFactories();
        }

        private void LoadDefaultEditorViewFactories()
        {
            try
            {
                if (!_bInLoadDefaultEditorViewFactories)
                {
                    _bInLoadDefaultEditorViewFactories = true;

                    // Each accepted entry below goes through SetDefaultEditorViewFactory, which
                    // saves the whole map again, so loading n entries writes the options n times.
                    XmlDocument doc = OptionsHelper.DefaultEditorViewFactories;

                    if ((doc != null) && (doc.DocumentElement != null))
                    {
                        foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                        {
                            // Only children named DefaultEditorViewFactory, in any letter case,
                            // that carry both ObjectType and Factory attributes are read; other
                            // nodes are ignored.
                            if (string.Compare(node.Name,
                                               DEFAULT_EDITOR_VIEW_FACTORY,
                                               StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                XmlAttribute typeAttr = node.Attributes[OBJECT_TYPE];
                                XmlAttribute factoryAttr = node.Attributes[FACTORY];

                                if ((typeAttr != null) && (factoryAttr != null))
                                {
                                    try
                                    {
                                        // A Factory value that is not a valid GUID string throws
                                        // here and only that entry is skipped. GUIDs are not
                                        // checked against the loaded factories at this point;
                                        // GetDefaultEditorViewFactory checks them on lookup.
                                        Guid factoryGuid = new Guid(factoryAttr.Value);

                                        SetDefaultEditorViewFactory(typeAttr.Value, factoryGuid);
                                    }
                                    catch { }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // Reset in finally so an exception while reading the options does not block later
                // loads.
                _bInLoadDefaultEditorViewFactories = false;
            }
        }

        private void SetDefaultEditorViewFactory(string stTypeString,
                                                                      Guid factoryGuid)
        {
            // Guid.Empty means remove, and the Contains check means a key that is not present is
            // left alone.
            if (factoryGuid == Guid.Empty)
            {
                if (_defaultEditorViewFactories.Contains(stTypeString))
                {
                    _defaultEditorViewFactories.Remove(stTypeString);
                }
            }
            else
            {
                // Any existing default for the same key is overwritten.
                _defaultEditorViewFactories[stTypeString] = factoryGuid;
            }

            // Saving after every change keeps the options in step with the map.
            SaveDefaultEditorViewFactories();
        }

        /// <summary>
        /// Builds the lookup key: the object type's full name, then "/" before the first embedded
        /// type and "," before each later one. For object type A.B with embedded types C.D and E.F
        /// the key is "A.B/C.D,E.F"; with no embedded types it is just "A.B", and a null object
        /// type gives "/C.D,E.F". FullName is read from each embedded element, so a null element
        /// throws.
        /// </summary>
        private string MakeTypeString(Type objectType,
                                                         Type[] embeddedObjectTypes)
        {
            string stTypeString = string.Empty;

            if (objectType != null)
            {
                stTypeString += objectType.FullName;
            }

            if (embeddedObjectTypes != null)
            {
                for (int x = 0; x < embeddedObjectTypes.Length; x++)
                {
                    if (x == 0)
                    {
                        stTypeString += "/";
                    }
                    else
                    {
                        stTypeString += ",";
                    }

                    stTypeString += embeddedObjectTypes[x].FullName;
                }
            }

            return stTypeString;
        }

        private void SaveDefaultEditorViewFactories()
        {
            // Builds a fresh document with one root and one child per map entry, replacing the
            // whole stored setting rather than merging with it.
            XmlDocument doc = new XmlDocument();

            XmlNode nodeDefaultEditorFactories = doc.CreateElement(DEFAULT_EDITOR_VIEW_FACTORIES);
            doc.AppendChild(nodeDefaultEditorFactories);

            foreach (DictionaryEntry entry in _defaultEditorViewFactories)
            {
                string stTypeString = (string)entry.Key;
                Guid factoryGuid = (Guid)entry.Value;

                XmlNode node = doc.CreateElement(DEFAULT_EDITOR_VIEW_FACTORY);
                nodeDefaultEditorFactories.AppendChild(node);

                XmlAttribute attrObjectType = doc.CreateAttribute(OBJECT_TYPE);
                attrObjectType.Value = stTypeString;
                node.Attributes.Append(attrObjectType);

                XmlAttribute attrFactory = doc.CreateAttribute(FACTORY);
                // XmlConvert writes the GUID in the hyphenated form that the Guid constructor in
                // LoadDefaultEditorViewFactories parses back.
                attrFactory.Value = XmlConvert.ToString(factoryGuid);
                node.Attributes.Append(attrFactory);
            }

            OptionsHelper.DefaultEditorViewFactories = doc;
        }

        #endregion
    }
}
