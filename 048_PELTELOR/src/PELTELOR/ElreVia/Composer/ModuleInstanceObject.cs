/*
 * Keeps all persisted state of a module instance in one nested data dictionary, m_dataElems, keyed
 * by extension prefix. Under the standard prefix it holds dictionaries for parameter values, I/O
 * mappings and instance references, the module path item and, for toplevel instances only, a
 * toplevel info dictionary. The private accessor properties recreate missing entries when read, so
 * reading repairs a partial dictionary. Public getters turn the raw elements into typed views.
 * Every public mutator calls AssertIsToModify first, so changes only succeed on a writable copy of
 * the object. Extensions keep their own data under their own prefix, created on demand by
 * GetInstanceData.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Registered with the instance, slot and reference object interfaces. As a slot it owns its
    /// content exclusively, and its Target is the object itself.
    /// </summary>
    [TypeGuid("{C03EB798-4DBE-43d3-B4B6-5B5054350FFE}")]
    [StorageVersion("3.5.0.0")]
    [DebuggerDisplay("Module Instance {InstanceName} : {ModulePath}")]
    class ModuleInstanceObject
        : HasChildOrderBaseObject
        , IModuleInstanceObject
        , IModuleConnection, IModuleInstance, IHasParentSlot
    {
        #region Type system infrastructure

        /// <summary>
        /// These keys are used inside the standard-prefix dictionary, never in the root of
        /// m_dataElems.
        /// </summary>
        public static readonly string STR_TOPLEVEL = "ToplevelInfo";
        public static readonly string STR_PARAM = "ParamValues";
        public static readonly string STR_IO ="IoMappings";
        public static readonly string STR_INSTREFS = "InstReferences";
        public static readonly string STR_NAME = "ModuleName";

        /// <summary>
        /// The dictionary starts empty here; the standard-prefix entry is created later, on first
        /// access through StdDict.
        /// </summary>
        public ModuleInstanceObject()
            : base(null, new [] { typeof(IModuleInstanceObject), typeof(IModuleSlotObject), typeof(IModuleReferenceObject) })
        {
            m_dataElems = new DataDict();
        }

        public ModuleInstanceObject(string stModulePath, bool bToplevel)
            : this()
        {
            // A null or empty path is rejected before any data is written, so the object is never
            // left half-initialised by this constructor.
            if (string.IsNullOrEmpty(stModulePath))
            {
                throw new ArgumentException("stModulePath");
            }
            // The default elements must exist before the path is stored, because
            // SetModulePathInternal writes into the standard dictionary.
            CreateDefaultElems();
            SetModulePathInternal(stModulePath);
            // Only the toplevel flag decides whether the ToplevelInfo dictionary exists. Its
            // presence is what ToplevelInfo and the other toplevel methods test.
            if (bToplevel)
            {
                CreateToplevelElem();
            }
        }

        /// <summary>
        /// The object that contains this instance as child or null.
        /// </summary>
        public IModuleSlotObject ParentSlotObject
        {
            get
            {
                if (!OH.HasParent(this))
                {
                    // Can only happen for toplevel instances (which have no slot)
                    return null;
                }
                return OH.GetSlot(this);
            }
        }

        /// <summary>
        /// Decodes the encoded position and picks the first registered subeditor factory whose GUID
        /// the position points into. That factory formats the editor-specific part. An invalid
        /// position gives an empty text; a valid one with no matching factory gives the generic
        /// tree position text.
        /// </summary>
        public override string GetPositionText(long nPosition)
        {
            if (!MIPosition.IsValid(nPosition))
            {
                return "";
            }
            MIPosition pos = new MIPosition(nPosition);
            IModuleInstanceSubeditorFactory fac = null;
            foreach (var cur in GeneratorData.SubeditorFactories)
            {
                if (pos.InEditor(cur.SubeditorGuid))
                {
                    fac = cur;
                    break;
                }
            }
            if (fac == null)
            {
                return Strings.MIO_TreePositionText;
            }
            return fac.GetPositionText(this, pos.EditorSpecific);
        }

        public bool CheckName(string stName)
        {
            // Name validity is decided by GenH.IsValidModuleName alone.
            return GenH.IsValidModuleName(stName);
        }

        public bool CanRename
        {
            get { return true; }
        }

        public void HandleRenamed()
        {
        }

        /// <summary>
        /// Determines if the given parent object is accepted.
        /// Should not access OH.ParentObject().
        /// </summary>
        /// <param name="parentObject">The proposed parent object or null.</param>
        /// <returns>false if the given parent object is not accepted.</returns>
        public override bool AcceptsParentObject(IObject parentObject)
        {
            // MetaData is null when the repository has no module for ModulePath. In that case any
            // parent is accepted.
            if (MetaData == null)
            {
                // Duplication hack
                return true;
            }
            IModuleSlotObject slot = parentObject as IModuleSlotObject;
            // Toplevel status here comes from the module metadata, not from this instance's own
            // toplevel dictionary. A toplevel module accepts only a null parent, i.e. the project
            // root.
            bool bToplevel = (MetaData.ToplevelInfo != null);
            if (bToplevel)
            {
                return (parentObject == null) ;
            }
            // A non-toplevel instance needs a real parent: another module instance, a slot without
            // a declaration, or a multi-slot.
            return (parentObject != null) && (OH.HasObjType<IModuleInstanceObject>(parentObject)
                || (slot != null && slot.Declaration == null) || OH.IsMultiSlot(slot)); 
        }

        public IModule MetaData
        {
            // Looked up in the repository on every access; nothing is cached. A changed module
            // path therefore takes effect immediately.
            get { return ModuleRepository.Singleton.Find(ModulePath); }
        }

        public string ModulePath
        {
            get
            {
                // Reads the path from the standard dictionary. If the name item is missing, an
                // empty item is stored first and then read back, so this getter can change the
                // data.
                string path = DataH.ItemValT<string>(StdDict.Get(STR_NAME));
                if (path != null)
                {
                    return path;
                }
                StdDict.Set(STR_NAME, new DataItem(""));
                return DataH.ItemValT<string>(StdDict.Get(STR_NAME));
            }
        }

        #endregion

        #region Implementation of persisted data and properties

        /// <summary>
        /// <para>The serialized instance data dictionary contains the following elements:
        /// <list type="bullet">
        /// <item><see cref="STR_TOPLEVEL"/>: physical and application metadata elems</item>
        /// <item><see cref="STR_PARAM"/>: parameter value metadata elems</item>
        /// <item><see cref="STR_IO"/>: I/O mapping metadata elems</item>
        /// <item><see cref="STR_INSTREFS"/>: list of instance metadata refs</item>
        /// <item>Extension-registered data elems</item>
        /// </list>
        /// </para>
        /// <para>Note: only use prefixed, data structured strings as dictionary keys to avoid clashes
        /// with future module attributes. No module metadata may be saved in root or
        /// any dict directly under root.</para>
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("DataElems")]
        [StorageVersion("3.5.0.0")]
        DataDict m_dataElems;

        /// <summary>
        /// Replaces the whole standard-prefix dictionary with fresh empty sub-dictionaries and an
        /// empty name item. Any standard entries already stored are lost, so this is only called
        /// when the entry is missing or during construction.
        /// </summary>
        void CreateDefaultElems()
        {
            DataDict innerDict = new DataDict();
            innerDict.Insert(STR_PARAM, new DataDict());
            innerDict.Insert(STR_IO, new DataDict());
            innerDict.Insert(STR_INSTREFS, new DataDict());
            innerDict.Insert(STR_NAME, new DataItem(""));
            m_dataElems.Set(StandardExtension.SPrefix, innerDict);
        }

        void CreateToplevelElem()
        {
            // CreateToplevelInfo checks that the entry is absent before this runs.
            StdDict.Insert(STR_TOPLEVEL, new DataDict());
        }

        void RemoveToplevelElem()
        {
            StdDict.Remove(STR_TOPLEVEL);
        }

        DataDict StdDict
        {
            get
            {
                // If the prefix entry is missing or is not a DataDict, the defaults are created
                // and returned. For example, an object built with the parameterless constructor
                // gets its structure on the first read.
                DataDict d = m_dataElems.Get(StandardExtension.SPrefix) as DataDict;
                if (d != null)
                {
                    return d;
                }
                CreateDefaultElems();
                return (DataDict)m_dataElems.Get(StandardExtension.SPrefix);
            }
        }

        DataDict ParamDict
        {
            get
            {
                // Repairs only its own entry with Set, leaving the other standard entries
                // untouched; IoDict and InstRefDict follow the same pattern.
                DataDict d = StdDict.Get(STR_PARAM) as DataDict;
                if (d != null)
                {
                    return d;
                }
                StdDict.Set(STR_PARAM, new DataDict());
                return (DataDict) StdDict.Get(STR_PARAM);
            }
        }

        DataDict IoDict
        {
            get
            {
                DataDict d = StdDict.Get(STR_IO) as DataDict;
                if (d != null)
                {
                    return d;
                }
                StdDict.Set(STR_IO, new DataDict());
                return (DataDict)StdDict.Get(STR_IO);
            }
        }

        DataDict InstRefDict
        {
            get
            {
                DataDict d = StdDict.Get(STR_INSTREFS) as DataDict;
                if (d != null)
                {
                    return d;
                }
                StdDict.Set(STR_INSTREFS, new DataDict());
                return (DataDict)StdDict.Get(STR_INSTREFS);
            }
        }

        DataDict ToplevelInfoDict
        {
            // Unlike the other accessors this one never creates the entry. Null means the instance
            // is not toplevel.
            get { return (DataDict)StdDict.Get(STR_TOPLEVEL); }
        }

        #endregion

        #region IModuleInstance implementation

        public IModuleInstance Parent
        {
            get { return OH.GetParentInstance(this); }
        }

        public string InstanceName
        {
            // Name and GUID come from the meta object rather than from m_dataElems, so renaming
            // never touches the stored data.
            get { return MetaObject.Name; }
        }

        public Guid InstanceGuid
        {
            get { return MetaObject.ObjectGuid; }
        }

        public ICollection<IParamValue> ParameterValues
        {
            get
            {
                // Each stored key becomes a ParamValue whose value is read as a string; the
                // collection is sized from NumElems.
                IModuleDataDict dict = ParamDict;
                return Fun.CollFromEnum(dict.NumElems,
                    Fun.Map<KeyValuePair<string, IModuleDataElem>, IParamValue>
                    (kvp => new ParamValue(kvp.Key, DataH.ItemValT<string>(kvp.Value)), dict.Elems));
            }
        }

        public void RemoveParamValue(string stParamId)
        {
            AssertIsToModify();
            IModuleDataDictW dict = ParamDict;
            // Remove returns false for an unknown id, which is reported as an ArgumentException.
            if (!dict.Remove(stParamId))
            {
                throw new ArgumentException("No such parameter value: '" + stParamId + "'");
            }
        }

        public void SetParamValue(IParamValue pvNew)
        {
            AssertIsToModify();
            IModuleDataDictW dict = ParamDict;
            // Existing values are never overwritten: setting an id that is already present throws,
            // so a caller must remove it first.
            if (dict.Get(pvNew.DeclId) != null)
            {
                throw new ArgumentException("Parameter value already set: '" + pvNew.DeclId + "'");
            }
            dict.Insert(pvNew.DeclId, new DataItem(pvNew.Value));
        }

        /// <summary>
        /// Brings the stored parameter values to the string format: a value stored as a value of
        /// its type (a number, a bool) is written as the IEC literal of the parameter's declared
        /// type. Values without a declaration in md, or that no literal represents, stay.
        /// </summary>
        public void UpdateParamValues(IModule md)
        {
            AssertIsToModify();
            IModuleDataDictW dict = ParamDict;
            // The elements are copied into a list first, so that dict.Set inside the loop does not
            // alter the sequence being enumerated.
            foreach (KeyValuePair<string, IModuleDataElem> kvp in new List<KeyValuePair<string, IModuleDataElem>>(dict.Elems))
            {
                object value = DataH.ItemVal(kvp.Value);
                if (value == null || value is string)
                    continue;
                // Parameter ids are matched to declarations without regard to case.
                IModuleParamDecl pd = Fun.Find(delegate(IModuleParamDecl d) { return GenH.StrEqCI(d.Id, kvp.Key); }, md.Params);
                if (pd == null)
                    continue;
                // A null literal means no conversion exists, and the stored value is left as it
                // was.
                string stLiteral = UpdateParamValuesCommand.ToIECLiteral(CompileInfo.Singleton, md.FBDeclaration, value, pd.Type);
                if (stLiteral != null)
                    dict.Set(kvp.Key, new DataItem(stLiteral));
            }
        }

        #endregion

        #region IModuleConnection implementation

        public IEnumerable<ISlotInstance> Slots
        {
            get 
            {
                // Only children of slot type are listed, in the stored child order, and each is
                // passed through unchanged as an ISlotInstance.
                IEnumerable<IModuleSlotObject> enumSlotsT = OH.EnumChildrenOrderedT<IModuleSlotObject>(OH.GetStub(this));
                return Fun.Map<IModuleSlotObject, ISlotInstance>(Fun.Id<IModuleSlotObject>, enumSlotsT);

            }
        }

        #endregion

        #region IModuleInstanceObject/IModuleInstance implementation

        public ICollection<IIoMapping> IoMapping
        {
            get
            {
                // Each entry is expected to be a dictionary holding an int Type, a string
                // Connection and an optional AutoMap marker. A missing piece gives an unsupported
                // connection carrying the key, or key plus ":" plus type when only Connection is
                // missing. For example, Type Channel with AutoMap present yields an IoAutoMapping
                // over IoChannel.Parse of the string.
                IModuleDataDict dict = IoDict;
                return Fun.CollFromEnum(dict.NumElems,
                    Fun.Map<KeyValuePair<string, IModuleDataElem>, IIoMapping>(
                        kvp =>
                            {
                                IModuleDataDict ioDict = kvp.Value as IModuleDataDict;
                                if (ioDict == null) 
                                {
                                    return new IoMapping(kvp.Key, new IoUnsupportedConnection(kvp.Key));
                                }
                                int? type = DataH.ItemValT<int?>(ioDict.Get("Type"));
                                if (type == null)
                                {
                                    return new IoMapping(kvp.Key, new IoUnsupportedConnection(kvp.Key));
                                }
                                EIoConnectionType eT = (EIoConnectionType)type.Value;
                                string connection = DataH.ItemValT<string>(ioDict.Get("Connection"));
                                if (connection == null)
                                {
                                    return new IoMapping(kvp.Key, new IoUnsupportedConnection(kvp.Key + ":" + eT));
                                }
                                IIoConnection con = CreateIoConnection(eT, connection);
                                IModuleDataElem autoMap = ioDict.Get("AutoMap");
                                // Only the presence of AutoMap matters; its stored value is never
                                // read.
                                if (autoMap != null)
                                {
                                    return new IoAutoMapping(kvp.Key, con);
                                }
                                else
                                {
                                    return new IoMapping(kvp.Key, con);
                                }
                            }, dict.Elems));
            }
        }

        /// <summary>
        /// Dispatches on the stored connection type to the matching parser. Enum values not listed
        /// here fall through to IoUnsupportedConnection.Parse.
        /// </summary>
        private IIoConnection CreateIoConnection(EIoConnectionType t, string stValue)
        {
            switch (t)
            {
                case EIoConnectionType.Channel:
                    return IoChannel.Parse(stValue);
                case EIoConnectionType.Expression:
                    return IoExpression.Parse(stValue);
                case EIoConnectionType.DirectConnection:
                    return IoDirectConnection.Parse(stValue);
                case EIoConnectionType.Void:
                    return new IoVoidConnection();
                case EIoConnectionType.NotConnected:
                case EIoConnectionType.Unsupported:
                    // Should not be saved
                    return null;
                default:
                    return IoUnsupportedConnection.Parse(stValue);
            }
        }

        public ICollection<IModuleInstRef> InstReferences
        {
            get
            {
                // Each entry is a list of items. A leading true boolean marks an auto-mapping, and
                // the remaining string items are instance names.
                IModuleDataDict dict = InstRefDict;
                return Fun.CollFromEnum(dict.NumElems,
                    Fun.Map<KeyValuePair<string, IModuleDataElem>, IModuleInstRef>(
                        kvp =>
                        {
                            IModuleDataList l = kvp.Value as IModuleDataList;
                            if (l == null || l.NumElems == 0)
                            {
                                return new ModuleInstRef(kvp.Key, new List<string>());
                            }
                            // The first element is read as a bool defaulting to false, so a list
                            // that starts with a name counts as a plain reference.
                            bool bIsAutoMapping = DataH.ItemTypeValDef(l.Elems[0], false);
                            // Items that read as true are filtered out, so the auto-mapping marker
                            // never appears as an instance name. For example, [true, "A", "B"]
                            // gives an InstRefAutoMapping with A and B, and ["A"] gives a
                            // ModuleInstRef with A.
                            IEnumerable<string> instances = 
                                Fun.Map<IModuleDataElem, string>(
                                   (IModuleDataElem de) => DataH.ItemValT<string>(de), "",
                                   Fun.Filter<IModuleDataElem>(
                                      (IModuleDataElem filtDe) => !DataH.ItemTypeValDef(filtDe, false), l.Elems));
                            if (!bIsAutoMapping)
                            {
                                return new ModuleInstRef(kvp.Key, instances);
                            }
                            return new InstRefAutoMapping(kvp.Key, instances); 
                        },
                        dict.Elems));
            }
        }

        public void RemoveIoMapping(string stIoId)
        {
            AssertIsToModify();
            IModuleDataDictW dict = IoDict;
            if (!dict.Remove(stIoId))
            {
                throw new ArgumentException("No such I/O mapping: '" + stIoId + "'");
            }
        }

        /// <summary>
        /// Rejects unsupported connections and ids that are already mapped. The stored layout is
        /// the one the IoMapping getter reads back.
        /// </summary>
        public void MapIo(IIoMapping iomNew)
        {
            AssertIsToModify();
            IModuleDataDictW dict = IoDict;
            if (iomNew.Connection.ConnectionType == EIoConnectionType.Unsupported)
            {
                throw new ArgumentException("Unsupported mapping cannot be saved");
            }
            if (dict.Get(iomNew.DeclId) != null)
            {
                throw new ArgumentException("I/O mapping already exists: '" + iomNew.DeclId + "'");
            }
            IIoConnection con = iomNew.Connection;
            // The auto-map flag is chosen by the runtime type of the mapping, not by any property
            // of its connection.
            if (iomNew is IoAutoMapping)
            {
                dict.Insert(iomNew.DeclId, CreateIoConnectionDataElem(con.ConnectionType, con.Serialize(), true));
            }
            else 
            {
                dict.Insert(iomNew.DeclId, CreateIoConnectionDataElem(con.ConnectionType, con.Serialize(), false));
            }
        }

        /// <summary>
        /// Builds the Type/Connection dictionary, stored with the enum as an int. The AutoMap item
        /// is only a presence marker.
        /// </summary>
        static IModuleDataElem CreateIoConnectionDataElem(EIoConnectionType t, string stSerializedValue, bool bAutoMap)
        {
            DataDict result = new DataDict();
            result.Insert("Type", new DataItem((int)t));
            result.Insert("Connection", new DataItem(stSerializedValue));
            if (bAutoMap)
            {
                result.Insert("AutoMap", new DataItem("AutoMap"));
            }
            return result;
        }

        public void RemoveReferencedInstances(string stId)
        {
            AssertIsToModify();
            IModuleDataDictW dict = InstRefDict;
            if (!dict.Remove(stId))
            {
                throw new ArgumentException("No such reference");
            }
        }

        /// <summary>
        /// Unlike SetParamValue this overwrites. An existing list is cleared and reused; otherwise
        /// a new list is created, and Set stores it under the id in either case.
        /// </summary>
        public void SetReferencedInstances(IModuleInstRef riNew)
        {
            AssertIsToModify();
            IModuleDataDictW dict = InstRefDict;
            DataList list = dict.Get(riNew.DeclId) as DataList;
            if (list != null)
            {
                list.Clear();
            }
            else
            {
                list = new DataList();
            }
            if (riNew is InstRefAutoMapping)
            {
                // The marker goes to index 0 so that InstReferences can detect auto-mapping from
                // the first element.
                list.Insert(0, new DataItem(true));
            }
            foreach (string inst in riNew.Instances)
            {
                // Inserting at NumElems appends, keeping the instances in the given order after
                // any marker.
                list.Insert(list.NumElems, new DataItem(inst));
            }
            dict.Set(riNew.DeclId, list);
        }

        #endregion

        #region Extended toplevel instance support

        /// <summary>
        /// Null for non-toplevel instances. Otherwise it wraps the stored dictionary in a read-only
        /// view, with no writable-copy check.
        /// </summary>
        public IModuleInstanceToplevelInfo ToplevelInfo
        {
            get
            {
                if (ToplevelInfoDict == null)
                {
                    return null;
                }
                return new ToplevelInfo(ToplevelInfoDict);
            }
        }
        
        #endregion

        #region Instance data support / Extension data serialization

        /// <summary>
        /// Checks that the extension prefix is registered and that it defines the data id, compared
        /// without case. It then creates any missing prefix dictionary and default element. The
        /// returned view is writable only when this object is a writable copy.
        /// </summary>
        public IInstanceData GetInstanceData(string stExtensionPrefix, string stDataId)
        {
            IComposerExtension ext = GeneratorData.FindExtension(stExtensionPrefix);
            if (ext == null)
            {
                throw new ArgumentException("No extension with prefix '" + stExtensionPrefix + "' registered");
            }
            IModuleInstanceDataFactory fac = Fun.Find(idf_ => GenH.StrEqCI(stDataId, idf_.DataId), ext.InstanceDataFactories);
            if (fac == null)
            {
                throw new ArgumentException("Extension '" + stExtensionPrefix + "' does not define instance data Id '" + stDataId + "'");
            }
            IModuleDataDictW prefixDict = (IModuleDataDictW)m_dataElems.Get(stExtensionPrefix);
            if (prefixDict == null)
            {
                prefixDict = Composer.DataElemFactory.Instance.CreateDict();
                m_dataElems.Set(stExtensionPrefix, prefixDict);
            }
            IModuleDataElem de = prefixDict.Get(stDataId);
            if (de == null)
            {
                de = fac.CreateElem(DataElemFactory.Instance);
                prefixDict.Set(stDataId, de);
            }

            // The same factory that created the element builds the view over it.
            return fac.Create(DataElemFactory.Instance, de, OH.IsToModify(this));
        }

        /// <summary>
        /// Walks the registered extensions and their factories in order. Only data already stored
        /// is yielded; unlike GetInstanceData nothing is created. Evaluation is lazy and runs while
        /// the caller enumerates.
        /// </summary>
        public IEnumerable<IInstanceData> EnumInstanceData()
        {
            IComposerExtension[] exts = GeneratorData.Extensions;
            for (int extIdx = 0; extIdx < exts.Length; ++extIdx)
            {
                IComposerExtension ext = exts[extIdx];
                IModuleDataDict prefixDict = m_dataElems.Get(ext.ExtensionPrefix) as IModuleDataDict;
                if (prefixDict == null)
                {
                    continue;
                }
                IModuleInstanceDataFactory[] facs = ext.InstanceDataFactories;
                for (int facIdx = 0; facIdx < facs.Length; ++facIdx)
                {
                    IModuleInstanceDataFactory fac = facs[facIdx];
                    // Looks up by DataId in the extension prefix dictionary, where GetInstanceData
                    // stores the data.
                    IModuleDataElem de = prefixDict.Get(fac.DataId);
                    if (de != null)
                    {
                        yield return fac.Create(Composer.DataElemFactory.Instance, de, OH.IsToModify(this));
                    }
                }
            }
        }
        #endregion

        #region Mutating operations

        /// <summary>
        /// The constructor calls SetModulePathInternal directly and so skips the writable-copy
        /// check and this validation.
        /// </summary>
        public void SetModulePath(string stModulePathNew)
        {
            AssertIsToModify();
            if (string.IsNullOrEmpty(stModulePathNew))
            {
                throw new ArgumentException("Invalid module path (null or empty)");
            }
            SetModulePathInternal(stModulePathNew);
        }
        
        void SetModulePathInternal(string stModulePathNew)
        {
            StdDict.Set(STR_NAME, new DataItem(stModulePathNew));
        }

        /// <summary>
        /// Allow this operation for controlled duplication only
        /// </summary>
        public void AssertIsToModify()
        {
            // Every public mutator calls this first, so a change attempted on an object that is
            // not a writable copy throws InvalidOperationException.
            if (!OH.IsToModify(this))
            {
                throw new InvalidOperationException("ModuleInstanceObject: not a writable copy");
            }
        }

        /// <summary>
        /// Writable counterpart of ToplevelInfo. It requires a writable copy and throws instead of
        /// returning null when the instance is not toplevel.
        /// </summary>
        public IModuleInstanceToplevelInfoW ToplevelInfoW
        {
            get
            {
                AssertIsToModify();
                if (ToplevelInfoDict == null)
                {
                    throw new InvalidOperationException("No toplevel info available");
                }
                return new ToplevelInfo(ToplevelInfoDict);
            }
        }

        /// <summary>
        /// Fails if the instance is already non-toplevel; CreateToplevelInfo below is its mirror.
        /// </summary>
        public void RemoveToplevelInfo()
        {
            AssertIsToModify();
            if (ToplevelInfoDict == null)
            {
                throw new InvalidOperationException("No toplevel info available");
            }
            RemoveToplevelElem();
        }

        public void CreateToplevelInfo()
        {
            AssertIsToModify();
            if (ToplevelInfoDict != null)
            {
                throw new InvalidOperationException("Toplevel info already exists");
            }
            CreateToplevelElem();
        }

        #endregion

        #region IModuleSlotObject implementation

        /// <summary>
        /// An instance used as a slot owns its content exclusively, and the content is the instance
        /// itself.
        /// </summary>
        public ESlotOwnership Ownership
        {
            get { return ESlotOwnership.Exclusive; }
        }

        public IModuleInstance Target
        {
            get { return this; }
        }

        #endregion

        #region Internal functionality

        /// <summary>
        /// Returns a clone, so changes made by the caller do not reach this object.
        /// </summary>
        internal IModuleDataDict GetInternalDataDict()
        {
            return (IModuleDataDict)m_dataElems.Clone();
        }

        /// <summary>
        /// Installs the given dictionary as it is, without a copy and without the writable-copy
        /// check.
        /// </summary>
        internal void SetInternalDataDict(DataDict dict)
        {
            m_dataElems = dict;
        }
        #endregion
    }
}
