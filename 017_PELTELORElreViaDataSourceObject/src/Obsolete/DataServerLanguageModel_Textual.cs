using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourceObject.CodeGeneration;

namespace PELTELOR.ElreVia.DataSourceObject.Obsolete
{
    abstract class DataServerLanguageModelBase_Textual
    {
        #region Fields
        protected readonly DataServerObject _dso;
        protected readonly XmlWriter _xmlWriter;
        #endregion

        #region Constructors
        protected DataServerLanguageModelBase_Textual(DataServerObject dso, XmlWriter xmlWriter)
        {
            Debug.Assert(dso != null, "dso != null");
            Debug.Assert(xmlWriter != null, "xmlWriter != null");

            _dso = dso;
            _xmlWriter = xmlWriter;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Guid table of the data server; indexing it by a POU, method or GVL name gives the value
        /// written into that element's id attribute, and Generate also uses it to tie a method to
        /// its POU through pou-id.
        /// </summary>
        protected LanguageModelGuidHelper LMGuids
        {
            get
            {
                return _dso.LanguageModelGuids;
            }
        }

        protected string MessageGuidPragma
        {
            get
            {
                Guid guid = Guid.Empty;
                if (_dso.MetaObject != null)
                {
                    guid = _dso.MetaObject.ObjectGuid;
                }
                return GetMessageGuidPragma(guid);
            }
        }
        #endregion

        #region Methods
        private static string GetMessageGuidPragma(Guid gdObject)
        {
            //'{nobp}' ensures that the code is not included in the bootproject.
            return string.Format("{{nobp}}{{messageguid '{0}'}}\n", gdObject);
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Resolves the data sources below the data server once in the constructor and provides a
        /// shared text buffer, so a helper instance reflects the sub-objects present when it was
        /// built.
        /// </summary>
        protected class LanguageModelHelper_Base
        {
            #region Fields
            /// <summary>DataServerObject</summary>
            protected readonly DataServerObject _obj;
            /// <summary>Names of all data sources contained in the DataServerObject</summary>
            protected readonly string[] _stsDataSources;
            /// <summary>All data sources contained in the DataServerObject</summary>
            protected readonly DataSourceObject[] _dataSourceObjects;
            #endregion

            #region Fields
            /// <summary>
            /// Shared by every text-producing property; each one appends to it and must leave it
            /// empty through GetReturnValue, otherwise the next property's text would start with
            /// leftovers.
            /// </summary>
            protected readonly StringBuilder _sbTemp = new StringBuilder();
            #endregion

            #region Constructors
            public LanguageModelHelper_Base(DataServerObject dso)
            {
                // Unlike the base class constructor, this one needs a meta object, because the
                // sub-object guids and the project handle come from it.
                System.Diagnostics.Debug.Assert(dso != null && dso.MetaObject != null, "lmHelper != null && lmHelper._dso.MetaObject != null");

                //initialize instance fields
                _obj = dso;

                //get names of data sources
				System.Collections.ArrayList arrNames = new System.Collections.ArrayList();
                System.Collections.ArrayList arrDataSources = new System.Collections.ArrayList();

                // Sorting the sub-object guids fixes the data source order regardless of how the
                // meta object lists them; that order becomes each source's index in the generated
                // __arrDataSources array. SortedList.Add throws on a repeated key, so each guid
                // may appear only once.
                System.Collections.SortedList sortedListGuids = new System.Collections.SortedList();
                foreach (Guid g in _obj.MetaObject.SubObjectGuids)
                    sortedListGuids.Add(g, null);
                foreach (Guid g in sortedListGuids.Keys)
                {
                    // Each sub-object is loaded for reading; only those whose object implements
                    // IDataSourceObject are kept, and name and object are added together so both
                    // lists share indexes.
                    IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToRead(_obj.MetaObject.ProjectHandle, g);
                    if (typeof(IDataSourceObject).IsAssignableFrom(obj.Object.GetType()))
                    {
                        arrNames.Add(obj.Name);
                        arrDataSources.Add(obj.Object);                        
                    }
                }

                //create array and fill with data sources
                _stsDataSources = new string[arrNames.Count];
                arrNames.CopyTo(_stsDataSources);

                _dataSourceObjects = new DataSourceObject[arrDataSources.Count];
                // CopyTo into the typed array requires each kept object to be a DataSourceObject,
                // not only an IDataSourceObject.
                arrDataSources.CopyTo(_dataSourceObjects);

                Debug.Assert(_stsDataSources.Length == _dataSourceObjects.Length);
            }
            #endregion

            #region Methods
            #region Return value cache
            /// <summary>
            /// Get string that is stored in buffer and clear buffer.
            /// </summary>
            /// <returns>
            /// String.
            /// </returns>
            protected string GetReturnValue()
            {
                // Reads and then clears, so reading a property twice yields the same text each
                // time instead of an accumulated one.
                string result = _sbTemp.ToString();

                Clear();

                return result;
            }

            /// <summary>
            /// Clear buffer.
            /// </summary>
            private void Clear()
            {
                _sbTemp.Remove(0, _sbTemp.Length);
            }
            #endregion
            #endregion

            #region Properties
            protected bool HasDataSources
            {
                get
                {
                    // True when at least one sub-object was a data source; the init texts use it
                    // to omit the data source array, which would otherwise get the bound 0..-1.
                    return _stsDataSources.Length != 0;
                }
            }
            #endregion
        }
        #endregion
    }
    /// <summary>
    /// Class to generate languade model of DataServerObject
    /// </summary>
    class DataServerLanguageModel_Textual : DataServerLanguageModelBase_Textual
    {               
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="dso">The data server object containing this language model.</param>
        /// <param name="xmlWriter">XMLWriter to write language model to.</param>
        internal DataServerLanguageModel_Textual(DataServerObject dso, XmlWriter xmlWriter)
            : base(dso, xmlWriter)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Generates the DataServerObject's language model.
        /// </summary>
        internal void Generate()
        {
            //generate helper
            LanguageModelHelper lmHelper = new LanguageModelHelper(_dso);

            //write functions
            CreateFunction("Visu_FctActivateDataServerVar", lmHelper.ActivateDataServerVarFunctionInterface, lmHelper.ActivateDataServerVarFunctionBody);

            //write initialize fb            
            CreateFunctionBlock("__DataServerInit", lmHelper.InitFbInterface, lmHelper.InitFbBody);
            // The method is attached to the __DataServerInit block by passing that block's guid as
            // pou-id; the call-init block's FB_Init reaches it through
            // __DataServerInitInst.Initialize().
            CreateMethod(LMGuids["__DataServerInit"], "Initialize", "Initialize", lmHelper.InitFbMyInitInterface, lmHelper.InitFbMyInitBody);

            //write globals...
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 1))
            {

                CreateGVL("__GVL_DataServer", lmHelper.GlobalVariables, _dso.MetaObject.ObjectGuid,
                SignatureFlag.SkipInOnlintest | SignatureFlag.SkipInDebug | SignatureFlag.GenerateAlways);
            }
            else
            {
                CreateGVL("GVL_DataServer", lmHelper.GlobalVariables, _dso.MetaObject.ObjectGuid,
                    SignatureFlag.SkipInOnlintest);
            }

            //write functionblock that calls init fb in session context...
            CreateFunctionBlock("__DS_CallInit_Fb", lmHelper.CallInitFbInterface, ";");
            // The method id comes from a guid name defined on DataServerObject.Names rather than
            // from the method name; the interface reuses the FB_Init signature of the init block.
            CreateMethod(LMGuids["__DS_CallInit_Fb"], DataServerObject.Names.CallInitializationFb_InitMethod_GuidName,
                "FB_Init", lmHelper.CallInitFb_FbInitInterface, lmHelper.CallInitFb_FbInitBody);

            //write GVL for slot of function block above
            CreateSlotGvl("__DS_CallInit_Gvl", lmHelper.CallInitGVL, LMGuids["__DS_CallInit_Gvl"],
                "123456", SignatureFlag.SkipInOnlintest);

            //write GVLs            
            string[] arrstGVLInterface;
            string[] arrstGVLName;
            Guid[] arrstGVLGuid;
            // CollectGVLs returns false when no data source reports global variable entries; in
            // that case the out arrays are empty and nothing more is written.
            if (lmHelper.CollectGVLs(out arrstGVLInterface, out arrstGVLName, out arrstGVLGuid))
            {
                Debug.Assert(arrstGVLInterface.Length == arrstGVLName.Length);
                for (int i = 0; i < arrstGVLInterface.Length; i++)
                {
                    // User GVLs get SignatureFlag.Undefined and no slot from CreateSlotGvl; their
                    // slot and qualified_only attributes are already part of the interface text
                    // built by CollectGVLs.
                    CreateGVL(arrstGVLName[i], arrstGVLInterface[i], arrstGVLGuid[i], SignatureFlag.Undefined);
                }
            }
        }

        /// <summary>
        /// A method differs from a POU only by the extra pou-id attribute; the element id is looked
        /// up by guidName, which need not equal the displayed name.
        /// </summary>
        private void CreateMethod(Guid pouId, string guidName, string name, string iface, string body)
        {
            _xmlWriter.WriteStartElement("method");
            _xmlWriter.WriteAttributeString("id", XmlConvert.ToString(LMGuids[guidName]));
            _xmlWriter.WriteAttributeString("pou-id", XmlConvert.ToString(pouId));
            _xmlWriter.WriteAttributeString("name", name);
            _xmlWriter.WriteElementString("interface", MessageGuidPragma + iface);
            _xmlWriter.WriteElementString("body", MessageGuidPragma + body);
            _xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Written exactly like CreateFunctionBlock; whether the result is a function or a function
        /// block is decided by the FUNCTION or FUNCTION_BLOCK keyword inside iface, not by the XML.
        /// </summary>
        private void CreateFunction(string name, string iface, string body)
        {
            _xmlWriter.WriteStartElement("pou");
            _xmlWriter.WriteAttributeString("id", XmlConvert.ToString(LMGuids[name]));
            _xmlWriter.WriteAttributeString("name", name);
            _xmlWriter.WriteElementString("interface", MessageGuidPragma + iface);
            _xmlWriter.WriteElementString("body", MessageGuidPragma + body);
            _xmlWriter.WriteEndElement();
        }

        private void CreateFunctionBlock(string name, string iface, string body)
        {
            _xmlWriter.WriteStartElement("pou");
            _xmlWriter.WriteAttributeString("id", XmlConvert.ToString(LMGuids[name]));
            _xmlWriter.WriteAttributeString("name", name);
            _xmlWriter.WriteElementString("interface", MessageGuidPragma + iface);
            _xmlWriter.WriteElementString("body", MessageGuidPragma + body);
            _xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// A plain GVL is a slot GVL with a null slot, so no global_init_slot attribute is written.
        /// </summary>
        private void CreateGVL(string name, string iface, Guid gvlId, SignatureFlag sf)
        {
            CreateSlotGvl(name, iface, gvlId, null, sf);
        }

        private void CreateSlotGvl(string name, string iface, Guid gvlId, string globalSlot, SignatureFlag sf)
        {
            _xmlWriter.WriteStartElement("global-interface");
            // Every global interface written here is marked to inhibit online change, whatever its
            // name or flags.
            _xmlWriter.WriteAttributeString("inhibit-online-change", XmlConvert.ToString(true));
            _xmlWriter.WriteAttributeString("id", XmlConvert.ToString(gvlId));
            _xmlWriter.WriteAttributeString("name", name);

            StringBuilder sb = new StringBuilder();
            sb.Append(MessageGuidPragma);
            if (globalSlot != null)
            {
                // globalSlot is inserted verbatim between quotes, e.g. '123456' from Generate
                // yields {attribute 'global_init_slot' := '123456'}.
                sb.AppendLine(string.Format("{{attribute 'global_init_slot' := '{0}'}}", globalSlot));
            }
            Utilities.AppendSignatureFlag(sb, sf);

            sb.AppendLine(iface);
            _xmlWriter.WriteElementString("interface", sb.ToString());
            _xmlWriter.WriteEndElement();
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Main-model helper: each property produces one interface or body text, most of them by
        /// appending to the shared buffer and returning it through GetReturnValue.
        /// </summary>
        class LanguageModelHelper : DataServerLanguageModelBase_Textual.LanguageModelHelper_Base
        {
            #region Constants
            public const string BUFFERSIZE = "BUFFERSIZE";
            #endregion

            #region Constructors
            public LanguageModelHelper(DataServerObject dso)
                : base(dso)
            {
            }
            #endregion

            #region Methods
            /// <summary>
            /// Walks every object guid of the project and keeps the stubs whose ObjectType is
            /// assignable to IApplicationObject.
            /// </summary>
            private IMetaObjectStub[] CollectAllApplications(int nProjectHandle)
            {
                Guid[] g = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
                List<IMetaObjectStub> application = new List<IMetaObjectStub>();
                foreach (Guid guid in g)
                {
                    IMetaObjectStub metaobject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                    if (typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(metaobject.ObjectType))
                    {
                        application.Add(metaobject);
                    }
                }
                return application.ToArray();
            }

            /// <summary>
            /// Merges the global variable entries of all data sources into one VAR_GLOBAL text per
            /// GVL name and returns three parallel arrays, where index i is one GVL's interface,
            /// name and guid; returns true only when at least one GVL was produced.
            /// </summary>
            public bool CollectGVLs(out string[] stsInterfaces, out string[] stsGVLNames, out Guid[] guids)
            {
                //outer dictionary maps gvl-names to dictionaries mapping variable-names to type-strings
                Dictionary<string, Dictionary<string, string>> mapGVLNamesToVarTypes =
                    new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
                //outer dictionary maps gvl-names to guids
                Dictionary<string, Guid> mapGVLNamesToGuids =
                    new Dictionary<string, Guid>(StringComparer.OrdinalIgnoreCase);

                //unique string to detect variables defined multiple times
                const string DUPLICATE_VAR = "123 __ALREADYINCLUDED__";

                //collect variable definitions from references...
                foreach (DataSourceObject dso in _dataSourceObjects)
                {
                    string stGVLName;
                    Guid gvlId;
                    string[] stsVarNames;
                    string[] stsVarTypes;
                    // Data sources without global entries are skipped; GVL names are compared
                    // case-insensitively, so 'Gvl1' and 'GVL1' from two sources merge into one
                    // list.
                    if (dso.Selection.GetGlobalVarEntries(out stGVLName, out gvlId, out stsVarNames, out stsVarTypes))
                    {
                        Debug.Assert(stsVarNames.Length == stsVarTypes.Length);

                        Dictionary<string, string> mapNamesToTypes;
                        // The first data source that names a GVL decides its guid; a gvlId from a
                        // later source with the same name is ignored.
                        if (!mapGVLNamesToVarTypes.TryGetValue(stGVLName, out mapNamesToTypes))
                        {
                            Debug.Assert(!mapGVLNamesToGuids.ContainsKey(stGVLName));

                            //init inner dictionary
                            mapNamesToTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                            mapGVLNamesToVarTypes.Add(stGVLName, mapNamesToTypes);

                            //associate guid with gvl name
                            mapGVLNamesToGuids[stGVLName] = gvlId;
                        }

                        //fill inner dictionary with variables
                        for (int i = 0; i < stsVarNames.Length; i++)
                        {
                            // A name already present, compared case-insensitively, is replaced by
                            // the sentinel whether or not the types match; e.g. two sources both
                            // declaring nCount in one GVL leave a single nCount entry marked as
                            // duplicate, and a third declaration keeps it marked.
                            if (mapNamesToTypes.ContainsKey(stsVarNames[i]))
                            {
                                //ensure that duplicates are detected...
                                mapNamesToTypes[stsVarNames[i]] = DUPLICATE_VAR;
                            }
                            else
                            {
                                mapNamesToTypes[stsVarNames[i]] = stsVarTypes[i];
                            }
                        }
                    }
                }

                //convert dictionaries to array of strings...
                List<string> lst_stsInterfaces = new List<string>();
                List<string> lst_stsGVLNames = new List<string>();
                List<Guid> lst_Guids = new List<Guid>();

                foreach (KeyValuePair<string, Dictionary<string, string>> gvlentry in mapGVLNamesToVarTypes)
                {
                    // Cleared per GVL so each interface text holds only its own declarations.
                    _sbTemp.Remove(0, _sbTemp.Length);

                    string gvlname = gvlentry.Key;
                    Dictionary<string, string> mapNamesToTypes = gvlentry.Value;
                    lst_stsGVLNames.Add(gvlname);

                    Debug.Assert(mapGVLNamesToGuids.ContainsKey(gvlname));
                    lst_Guids.Add(mapGVLNamesToGuids[gvlname]);

                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 4))
                    {
                        _sbTemp.AppendLine("{attribute 'global_init_slot' := '70000'}");
                    }

                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 0))
                    {
                        _sbTemp.AppendLine("{attribute 'qualified_only'}");
                    }

                    //create pragmas for duplicated variables and apprend as textual language model
                    _sbTemp.Append("{implicit on}\r\nVAR_GLOBAL\r\n");
                    foreach (KeyValuePair<string, string> var in mapNamesToTypes)
                    {
                        // A duplicated variable is not declared at all; a compile-time warning
                        // built from Strings.DuplicateVarDefinition and the variable name takes
                        // its place.
                        if (var.Value == DUPLICATE_VAR)
                        {
                            string text = String.Format(Strings.DuplicateVarDefinition, var.Key);
                            _sbTemp.AppendFormat("{{warning '{0}' show_compile}}\r\n", text);
                        }
                        else
                        {
                            // Normal entries become one declaration per line, e.g. nCount with
                            // type INT gives 'nCount : INT;'.
                            _sbTemp.AppendFormat("{0} : {1};\r\n", var.Key, var.Value);
                        }
                    }
                    _sbTemp.Append("END_VAR\r\n{implicit off}\r\n");

                    lst_stsInterfaces.Add(_sbTemp.ToString());
                }

                stsInterfaces = lst_stsInterfaces.ToArray();
                stsGVLNames = lst_stsGVLNames.ToArray();
                guids = lst_Guids.ToArray();
                return stsInterfaces.Length != 0;
            }
            #endregion

            #region Properties
            /// <summary>
            /// GLOBAL_VAR-Interface (including globals for init)
            /// </summary>
            public string GlobalVariables
            {
                get
                {
                    //Dataserver_Interfaces.IGeneric permits access to DataServer without
                    //knowing anything about its implementation class...                    
                    string initializeGeneric = string.Empty;
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 0))
                    {
                        initializeGeneric = string.Format("\t{0} : Data_Server.Dataserver_Interfaces.IGeneric := {1};\r\n", "g_DataServerGeneric", "__DataServer");
                    }


                    // Placeholder map: {0} declares __DataServer of DataServerImpl, {1}
                    // g_DataServer as IDataServer2 bound to it under the attribute from {4}, {7}
                    // the optional IGeneric line, {5}:{6} the frame manager instance, and {2}:{3}
                    // the instance __DataServerInitInst of the __DataServerInit block; literal
                    // braces are doubled.
                    _sbTemp.AppendFormat(
                        "{{implicit on}}\r\nVAR_GLOBAL\r\n" +
                        "\t{0} : DataServerImpl;\r\n" +
                        "\t{{attribute '{4}'}}\r\n" +
                        "\t{1} : Data_Server.Dataserver_Interfaces.IDataServer2 := {0};\r\n" +
                        "{7}\r\n" +
                        "\t{5} : {6};\r\n" +
                        "\t{2} : {3};\r\n" +
                        "END_VAR\r\n{{implicit off}}",
                        "__DataServer",
                        "g_DataServer",
                        "__DataServerInitInst",
                        "__DataServerInit",
                        "DataServerInstance",
                        "g_DataServerFrameManager",
                        "DataServer_FBFrameManager",
                        initializeGeneric);

                    return GetReturnValue();
                }
            }

            public string ActivateDataServerVarFunctionInterface
            {
                get
                {
                    // Hidden function returning BOOL, with a pointer to a STRING and a BOOL that
                    // selects the direction.
                    _sbTemp.Append("{implicit on}\r\n{attribute 'hide'}\r\n");
                    _sbTemp.AppendFormat("FUNCTION {0} : BOOL\r\n", "Visu_FctActivateDataServerVar");

                    _sbTemp.Append("VAR_INPUT\r\n");
                    _sbTemp.Append("pstrVar : POINTER TO STRING;\r\n");
                    _sbTemp.Append("bDeactivate : BOOL;\r\n");
                    _sbTemp.Append("END_VAR\r\n");

                    _sbTemp.Append("{implicit off}\r\n");

                    return GetReturnValue();
                }
            }

            public string ActivateDataServerVarFunctionBody
            {
                get
                {
                    // Both branches forward pstrVar unchanged to g_DataServer from the data server
                    // GVL: bDeactivate TRUE releases the data, FALSE calls UseData.
                    _sbTemp.Append("IF bDeactivate THEN\r\n");
                    _sbTemp.Append("g_DataServer.ReleaseData(pstrVar);\r\n");

                    _sbTemp.Append("ELSE\r\n");
                    _sbTemp.Append("g_DataServer.UseData(pstrVar);\r\n");

                    _sbTemp.Append("END_IF\r\n");
                    return GetReturnValue();
                }
            }

            #region FB_Initialize
            public string InitFbInterface
            {
                get
                {
                    _sbTemp.Append("{implicit on}\r\n{attribute 'hide'}\r\n");
                    _sbTemp.AppendFormat("FUNCTION_BLOCK {0}\r\n", "__DataServerInit");

                    //variables...
                    _sbTemp.Append("VAR\r\n");
                    // For data sources named A and B this declares __arrDataSources : ARRAY[0..1]
                    // OF DataSource, then for each source __ATopLevelItems, __AInitProvider :
                    // __A_InitProvider and __AInitSelection : __A_InitSelection; with no data
                    // sources the VAR block stays empty.
                    if (HasDataSources)  // HasDataSources Nur wenn Datasources vorhanden ..
                    {
                        //append declaration of data source array...
                        _sbTemp.AppendFormat("__arrDataSources :ARRAY[0..{0}] OF DataSource;\r\n",
                                              _stsDataSources.Length - 1);

                        //append declarations of top level items and init providers
                        for (int i = 0; i < _stsDataSources.Length; i++)
                        {
                            // Each top-level item array holds exactly one pointer;
                            // InitFbMyInitBody stores its address in the matching __arrDataSources
                            // element.
                            _sbTemp.AppendFormat("__{0}TopLevelItems : ARRAY[0..0] OF POINTER TO Data_Server.SymbolicVarsBase.Collections.AbstrTreeNode;\r\n",
                                _stsDataSources[i]);
                            _sbTemp.AppendFormat("__{0}InitProvider : __{0}_InitProvider;\r\n", _stsDataSources[i]);
                            _sbTemp.AppendFormat("__{0}InitSelection : __{0}_InitSelection;\r\n", _stsDataSources[i]);
                        }
                    }
                    _sbTemp.Append("END_VAR\r\n");

                    _sbTemp.Append("{implicit off}\r\n");

                    return GetReturnValue();
                }
            }

            //textual body remains empty
            public string InitFbBody
            {
                get
                {
                    // All setup runs in the Initialize method that Generate attaches to this
                    // block.
                    return string.Empty;
                }
            }

            #region FB_Init
            public string InitFbInitInterface
            {
                get
                {
                    // FB_Init signature with the two BOOL inputs; CallInitFb_FbInitInterface
                    // reuses it for __DS_CallInit_Fb.
                    return string.Format("METHOD {0}: BOOL\r\nVAR_INPUT\r\n\tbInitRetains,bInCopyCode: BOOL;\r\nEND_VAR\r\n",
                                                "FB_Init");
                }
            }

            public string InitFbInitBody
            {
                get
                {
                    // Only calls the block's own Initialize method, so the init logic lives in one
                    // place.
                    return string.Format("{0}();\r\n", "Initialize");
                }
            }
            #endregion

            #region FB_ReInit
            public string InitFbReInitInterface
            {
                get
                {
                    return string.Format("METHOD {0}: BOOL\r\n", "FB_Reinit");
                }
            }

            public string InitFbReInitBody
            {
                get
                {
                    // Reinitialization runs the same Initialize call as FB_Init.
                    return InitFbInitBody;
                }
            }
            #endregion
            #endregion

            public string InitFbMyInitInterface
            {
                get
                {
                    return string.Format("METHOD {0}: BOOL\r\n", "Initialize");
                }
            }

            public string InitFbMyInitBody
            {
                get
                {
                    _sbTemp.Append("{implicit on}\r\n");

                    //initialize data source array
                    if (HasDataSources)  //Nur wenn Datasources vorhanden ..
                    {
                        // Index i matches the position declared in InitFbInterface because both
                        // loop over _stsDataSources in its guid order, so element i of
                        // __arrDataSources belongs to data source i.
                        for (int i = 0; i < _stsDataSources.Length; i++)
                        {
                            //init init-providers...
                            _sbTemp.AppendFormat("__{0}InitProvider.Initialize();\r\n",
                                _stsDataSources[i]);

                            _sbTemp.AppendFormat("__{0}InitSelection.Initialize();\r\n",
                                _stsDataSources[i]);

                            //init data sources...
                            _sbTemp.AppendFormat("__arrDataSources[{0}]._allTopLevelItems := ADR(__{1}TopLevelItems);\r\n",
                                i,
                                _stsDataSources[i]);

                            // Provider and selection are initialized first and only then given the
                            // address of their array element, after that element's top-level items
                            // pointer has been set.
                            _sbTemp.AppendFormat("__{0}InitProvider.InitializeDataSource(ADR(__arrDataSources[{1}]));\r\n",
                                _stsDataSources[i],
                                i);

                            _sbTemp.AppendFormat("__{0}InitSelection.InitializeDataSource(ADR(__arrDataSources[{1}]));\r\n",
                                _stsDataSources[i],
                                i);
                        }

                        //set pointer to array and count of data sources in data server instance
                        _sbTemp.AppendFormat("{0}._sources.pSources := ADR(__arrDataSources);\r\n",
                            "__DataServer");

                        // The data server receives the array as an address plus a count; with
                        // three data sources, iCount := 3 matches the declared bound 0..2.
                        _sbTemp.AppendFormat("{0}._sources.iCount := {1};\r\n",
                            "__DataServer",
                            _stsDataSources.Length);

                        //init data server instance
                        _sbTemp.AppendFormat("{0}.Initialize();\r\n",
                            "__DataServer");
                    }

                    _sbTemp.Append("{implicit off}\r\n");

                    return GetReturnValue();
                }
            }

            #region Call init fb in session context (bootswitch)
            public string CallInitGVL
            {
                get
                {
                    // Declares the single global instance __DataServerCallInitInst of
                    // __DS_CallInit_Fb; Generate writes this text into the slot GVL
                    // __DS_CallInit_Gvl, which ties the instance to that init slot.
                    _sbTemp.AppendLine("VAR_GLOBAL");
                    _sbTemp.AppendLine("{implicit on}");
                    _sbTemp.AppendLine(string.Format("{0} : {1};", "__DataServerCallInitInst", "__DS_CallInit_Fb"));
                    _sbTemp.AppendLine("{implicit off}");
                    _sbTemp.AppendLine("END_VAR");

                    return GetReturnValue();
                }
            }

            public string CallInitFbInterface
            {
                get
                {
                    // The block has no variables of its own; Generate gives it the body ';' and
                    // puts its logic into FB_Init.
                    _sbTemp.Append("{implicit on}\r\n");
                    _sbTemp.AppendFormat("FUNCTION_BLOCK {0}\r\n", "__DS_CallInit_Fb");
                    _sbTemp.Append("{implicit off}\r\n");

                    return GetReturnValue();
                }
            }

            public string CallInitFb_FbInitBody
            {
                get
                {
                    return string.Format(
                      "{{implicit on}}\r\n\t" +
                      "{{IF NOT defined(DS_INITBYAPPLICATION)}}\r\n\t\t" +
                      "{0}.{1}.Initialize();\r\n\t" +
                      "{{END_IF}}\r\n\t" +
                      "{{IF NOT defined(variable:DataServer_PRG.__DSToCall)}}\r\n\t\t" +
                      "{{error '{3}' show_compile}}\r\n\t" +
                      "{{END_IF}}\r\n\t" +
                      "DataServer_PRG.__DSToCall := {2};\r\n" +
                      "{{implicit off}}\r\n"
                      , APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 1) ? "__GVL_DataServer" : "GVL_DataServer"
                      , "__DataServerInitInst"
                      , "__DataServer"
                      , Strings.InvalidDSLibVersion);
                }
            }

            public string CallInitFb_FbInitInterface
            {
                get
                {
                    return this.InitFbInitInterface;
                }
            }
            #endregion
            #endregion
        }
        #endregion
    }
}
