using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>
    /// The symbol configuration of an application: which POUs, variables and types are exported
    /// with which access rights, and the settings of the generated symbol information.
    /// </summary>
    [TypeGuid("{1408A20E-7E7D-4362-9D44-2BF73377938C}")]
    [StorageVersion("3.3.0.0")]
    public class SymbolConfigObject : GenericObject2, IObject, ISymbolConfigObject13
    {
        /// <summary>The prefix of the generated symbol names.</summary>
        internal const string NAME_PREFIX = "__";

        /// <summary>How a property is monitored: through a call of its getter, or as the variable behind it.</summary>
        internal enum PropertyMonitoringKind
        {
            None,
            CallMonitored,
            VariableMonitored
        }

        [NonSerialized]
        private IMetaObject _metaObject;

        [DefaultSerialization("SelectedSignatures")]
        [StorageVersion("3.3.0.0")]
        private LList<ISymbolConfigSignature> _selectedSignatures = new LList<ISymbolConfigSignature>();

        [DefaultSerialization("SelectedTypes")]
        [StorageVersion("3.3.0.0")]
        private LList<ISymbolConfigSignature> _selectedTypes = new LList<ISymbolConfigSignature>();

        [DefaultSerialization("SupportOPCUA")]
        [StorageVersion("3.3.0.0")]
        private bool _bSupportOPCUA;

        [DefaultSerialization("ExportCommentsInXML")]
        [StorageVersion("3.3.0.0")]
        private bool _bExportCommentsInXML;

        [DefaultSerialization("ContentFeatureFlags")]
        [StorageVersion("3.3.0.0")]
        private int _nContentFeatureFlags;

        [DefaultSerialization("SymbolCommentFilterType")]
        [StorageVersion("3.3.0.0")]
        private int _nSymbolCommentFilterType;

        [DefaultSerialization("SymbolAttributeFilterType")]
        [StorageVersion("3.3.0.0")]
        private int _nSymbolAttributeFilterType;

        [DefaultSerialization("SymbolAttributeFilterData")]
        [StorageVersion("3.3.0.0")]
        private string _stSymbolAttributeFilterData = string.Empty;

        [DefaultSerialization("EnableDirectIoAccess")]
        [StorageVersion("3.3.0.0")]
        private bool _bEnableDirectIoAccess;

        [DefaultSerialization("ClientSideLayoutCalculator")]
        [StorageVersion("3.3.0.0")]
        private Guid _guidClientSideLayoutCalculator;

        [DefaultSerialization("PouGuid")]
        [StorageVersion("3.3.0.0")]
        private Guid _pouGuid = Guid.NewGuid();

        [DefaultSerialization("GvlGuid")]
        [StorageVersion("3.3.0.0")]
        private Guid _gvlGuid = Guid.NewGuid();

        public SymbolConfigObject()
        {
        }

        public IMetaObject MetaObject
        {
            get { return _metaObject; }
            set { _metaObject = value; }
        }

        #region IObject Members (an object of its own below an application; it holds no text)

        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return new IEmbeddedObject[0]; }
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return null; }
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

        #endregion

        public IList<ISymbolConfigSignature> SelectedSignatures
        {
            get { return _selectedSignatures; }
        }

        public IList<ISymbolConfigSignature> SelectedTypes
        {
            get { return _selectedTypes; }
        }

        public bool SupportOPCUA
        {
            get { return _bSupportOPCUA; }
            set { _bSupportOPCUA = value; }
        }

        public bool ExportCommentsInXML
        {
            get { return _bExportCommentsInXML; }
            set { _bExportCommentsInXML = value; }
        }

        public int ContentFeatureFlags
        {
            get { return _nContentFeatureFlags; }
            set { _nContentFeatureFlags = value; }
        }

        /// <summary>
        /// The flags the generation uses: the stored ones, with comments included when the XML
        /// shall carry them and the call flags only with OPC UA.
        /// </summary>
        public SymbolConfigContentFeatureFlags EffectiveContentFeatureFlags
        {
            get
            {
                var flags = (SymbolConfigContentFeatureFlags)_nContentFeatureFlags;
                if (_bExportCommentsInXML)
                {
                    flags |= SymbolConfigContentFeatureFlags.IncludeIecComments;
                }
                if (!_bSupportOPCUA)
                {
                    flags &= ~(SymbolConfigContentFeatureFlags.SupportCalls | SymbolConfigContentFeatureFlags.ExportCallables);
                }
                return flags;
            }
        }

        public int SymbolCommentFilterType
        {
            get { return _nSymbolCommentFilterType; }
            set { _nSymbolCommentFilterType = value; }
        }

        internal SymbolCommentFilterType EffectiveSymbolCommentFilterType
        {
            get
            {
                return Enum.IsDefined(typeof(SymbolCommentFilterType), _nSymbolCommentFilterType)
                    ? (SymbolCommentFilterType)_nSymbolCommentFilterType
                    : Core.LanguageModel.SymbolCommentFilterType.AllComments;
            }
        }

        public int SymbolAttributeFilterType
        {
            get { return _nSymbolAttributeFilterType; }
            set { _nSymbolAttributeFilterType = value; }
        }

        /// <summary>0: every attribute; 1: the attributes named in the filter data; 2: none.</summary>
        internal int EffectiveSymbolAttributeFilterType
        {
            get { return _bSupportOPCUA ? _nSymbolAttributeFilterType : 2; }
        }

        public string SymbolAttributeFilterData
        {
            get { return _stSymbolAttributeFilterData; }
            set { _stSymbolAttributeFilterData = value ?? string.Empty; }
        }

        public bool EnableDirectIoAccessSetting
        {
            get { return _bEnableDirectIoAccess; }
            set { _bEnableDirectIoAccess = value; }
        }

        public Guid ClientSideLayoutCalculator
        {
            get { return _guidClientSideLayoutCalculator; }
            set { _guidClientSideLayoutCalculator = value; }
        }

        internal Guid PouGuid
        {
            get { return _pouGuid; }
        }

        internal Guid GvlGuid
        {
            get { return _gvlGuid; }
        }

        /// <summary>The application the symbol configuration lies below.</summary>
        internal IMetaObjectStub ApplicationMetaObjectStub
        {
            get
            {
                if (_metaObject == null || _metaObject.ParentObjectGuid == Guid.Empty)
                    return null;
                return APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
            }
        }

        internal string ApplicationName
        {
            get
            {
                IMetaObjectStub application = ApplicationMetaObjectStub;
                return application != null ? application.Name : string.Empty;
            }
        }

        internal string GetAppName()
        {
            return ApplicationName;
        }

        /// <summary>The version of the variable access library the generated code is written for.</summary>
        internal Version LibVersion
        {
            get { return new Version(3, 5, 12, 0); }
        }

        internal Version RuntimeVersion
        {
            get { return LibVersion; }
        }

        /// <summary>The symbols are generated into the application itself.</summary>
        public bool GenerateAsSeparateApplication
        {
            get { return false; }
        }

        public bool IsBelowDeviceApplication
        {
            get { return false; }
        }

        internal bool GenerateAddressInfo
        {
            get { return false; }
        }

        internal bool LatencyOptimizationEnabled
        {
            get { return false; }
        }

        internal bool SimulationModeInputsAreWriteable
        {
            get { return false; }
        }

        /// <summary>The pragma that ties the messages of the generated code to this object.</summary>
        internal string GetMessageGuidPragma()
        {
            return string.Format("{{messageguid '{0}'}}", _metaObject != null ? _metaObject.ObjectGuid : Guid.Empty);
        }

        internal Guid GetPrepareOnlineChangePouGuid(Guid applicationGuid)
        {
            return GuidHelper.CreateNameBasedGuid(Common.PLUGIN_GUID, applicationGuid, "PrepareOnlineChange", GuidHelper.UUIDVersion.NameBasedSha1);
        }

        internal NamespaceDerivation CreateNamespaceDerivation()
        {
            return new NamespaceDerivation(_metaObject);
        }

        /// <summary>The PLC logic object that holds the application, or null.</summary>
        internal IPlcLogicObject GetPlcLogicObject()
        {
            IMetaObjectStub stub = ApplicationMetaObjectStub;
            while (stub != null)
            {
                if (typeof(IPlcLogicObject).IsAssignableFrom(stub.ObjectType))
                {
                    return APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object as IPlcLogicObject;
                }
                stub = stub.ParentObjectGuid == Guid.Empty ? null : APEnvironment.ObjectMgr.GetMetaObjectStub(stub.ProjectHandle, stub.ParentObjectGuid);
            }
            return null;
        }

        /// <summary>The layout of the symbol data as the clients see it.</summary>
        internal AbstractClientSideLayoutCalculator GetOutputLayoutCalculator(SymbolConfigDataModel model)
        {
            return new OptimizedClientSideLayoutCalculator(model);
        }

        /// <summary>
        /// OPC UA transports and calls are used where the target does not refuse them; no target
        /// setting refuses them here (the device's target settings are not in this host).
        /// </summary>
        public void GetOpcUaTargetSettings(out SymbolConfigOpcUaTargetSetting client, out SymbolConfigOpcUaTargetSetting server, Action<string> warn)
        {
            client = SymbolConfigOpcUaTargetSetting.UsePortOrDefault;
            server = client;
        }

        public void GetOpcUaTargetSettings(out SymbolConfigOpcUaTargetSetting supportedTransports, out SymbolConfigOpcUaTargetSetting supportedFeatureFlags)
        {
            GetOpcUaTargetSettings(out supportedTransports, out supportedFeatureFlags, null);
        }

        /// <summary>
        /// The signatures of the application's compile context, each variable with no access and
        /// the most it may get (read only for constants); none while the application is not compiled.
        /// </summary>
        public IEnumerable<ISymbolConfigSignature> GetAvailableTopLevelSignatures(bool bForceCompile, ref ICompileContext17 comCon)
        {
            if (bForceCompile && ApplicationGuid != Guid.Empty)
                APEnvironment.LanguageModelMgr.Compile(ApplicationGuid);
            ICompileContext context = ApplicationGuid != Guid.Empty ? APEnvironment.LanguageModelMgr.GetCompileContext(ApplicationGuid) : null;
            comCon = context as ICompileContext17;
            var result = new List<ISymbolConfigSignature>();
            if (context == null)
                return result;
            foreach (ISignature sign in context.AllSignatures ?? new ISignature[0])
            {
                var variables = (sign.All ?? new IVariable[0]).Select(v => (ISymbolConfigVariable)new SymbolConfigVariable(
                    v.Name,
                    v.Type != null ? v.Type.ToString() : null,
                    SymbolAccess.None,
                    v.GetFlag(VarFlag.Constant) ? SymbolAccess.Read : SymbolAccess.ReadWrite,
                    default(Operator)));
                result.Add(new SymbolConfigSignature(sign.Name, sign.ObjectGuid, sign.LibraryId as string, variables));
            }
            return result;
        }

        public IEnumerable<ISymbolConfigSignature> GetAvailableTopLevelSignatures(bool bForceCompile)
        {
            ICompileContext17 comCon = null;
            return GetAvailableTopLevelSignatures(bForceCompile, ref comCon);
        }

        public ISymbolConfigSignature CreateSignature(ISymbolConfigSignature template, IList<ISymbolConfigVariable> variables)
        {
            return new SymbolConfigSignature(template.Name, template.SignatureGuid, template.LibraryId, variables);
        }

        public bool SymbolConfigWithinApplication
        {
            get { return !GenerateAsSeparateApplication; }
        }

        public IEnumerable<IClientSideLayoutCalculatorDescription> KnownClientSideLayoutCalculators
        {
            get { return new IClientSideLayoutCalculatorDescription[] { CompatibilityClientSideLayoutCalculatorDescription.Instance, OptimizedClientSideLayoutCalculatorDescription.Instance }; }
        }

        /// <summary>The usage search runs in the target system: no device is online here.</summary>
        public VariableUsingOrMappingState CalculateVariableUsageAndMappingState(IVariable4 compilerVariable, object compilerSignature, ICompileContext17 lastSeenCompileContext)
        {
            return VariableUsingOrMappingState.DeviceNotOnline;
        }

        public byte[] GetSymbolconfigurationXsd()
        {
            return Properties.Resources.SymbolconfigurationSchemaXsd;
        }

        public void TryToRefreshIecVaraccessLibrary(bool showResult)
        {
            TryToRefreshIecVaraccessLibrary();
            if (showResult)
                Common.AddSymbolConfigurationMessage(IECVARACCESS_LIB, Severity.Information);
        }

        /// <summary>The system library that the generated code calls.</summary>
        internal const string IECVARACCESS_LIB = "IecVarAccess, 3.3.1.20 (System)";

        /// <summary>The language model last generated; cleared when what it rests on changes.</summary>
        [NonSerialized]
        private string _cachedLanguageModel;

        internal bool TransferXMLOnly
        {
            get { return false; }
        }

        internal Guid ApplicationGuid
        {
            get { return _metaObject != null ? _metaObject.ParentObjectGuid : Guid.Empty; }
        }

        /// <summary>The generated code needs the variable access library in the application.</summary>
        internal void TryToInsertIecVaraccessLibrary()
        {
            TryToInsertIecVaraccessLibrary(ApplicationGuid);
        }

        /// <summary>Loads the variable access library into the application unless a version of it is referenced.</summary>
        internal void TryToInsertIecVaraccessLibrary(Guid guidApplication)
        {
            if (_metaObject == null || guidApplication == Guid.Empty)
                return;
            try
            {
                bool found;
                if (FindCorrelatingLibIf(IECVARACCESS_LIB, GetReferencedLibraries(guidApplication), out found) == null)
                    APEnvironment.LibraryLoader.LoadSystemLibrary(IECVARACCESS_LIB, _metaObject.ProjectHandle, guidApplication);
            }
            catch (Exception ex)
            {
                Common.AddSymbolConfigurationMessage(ex.Message, Severity.Warning);
            }
        }

        internal void TryToRefreshIecVaraccessLibrary()
        {
            TryToRefreshIecVaraccessLibrary(ApplicationGuid);
        }

        /// <summary>Replaces another version of the variable access library in the application by the one the code is generated for.</summary>
        internal void TryToRefreshIecVaraccessLibrary(Guid guidApplication)
        {
            if (_metaObject == null || guidApplication == Guid.Empty)
                return;
            try
            {
                bool found;
                string correlating = FindCorrelatingLibIf(IECVARACCESS_LIB, GetReferencedLibraries(guidApplication), out found);
                if (correlating != null && !found)
                {
                    APEnvironment.LibraryLoader.UnloadSystemLibrary(correlating, _metaObject.ProjectHandle, guidApplication);
                    APEnvironment.LibraryLoader.LoadSystemLibrary(IECVARACCESS_LIB, _metaObject.ProjectHandle, guidApplication);
                }
            }
            catch (Exception ex)
            {
                Common.AddSymbolConfigurationMessage(ex.Message, Severity.Warning);
            }
        }

        private string[] GetReferencedLibraries(Guid guidApplication)
        {
            return (APEnvironment.LibraryLoader.GetReferencedLibraries(_metaObject.ProjectHandle, guidApplication, null, null) ?? new string[0]).ToArray();
        }

        /// <summary>The generated code depends on the compiler version (OPC UA content of the nodes): a change drops it.</summary>
        internal void RefreshOPCUAContentSettings(Version previousCompilerVersion, Version newCompilerVersion)
        {
            if (previousCompilerVersion != newCompilerVersion)
                ClearCachedValues();
        }

        internal void ClearCachedValues()
        {
            _cachedLanguageModel = null;
        }

        /// <summary>Direct access to the I/O areas has no obstacle in this environment.</summary>
        public DirectIoAccessObstacles CheckEffectiveDirectIoAccess()
        {
            return DirectIoAccessObstacles.None;
        }

        /// <summary>The exported XML lies beside the project: "project.application.xml".</summary>
        internal string GetXMLFilename()
        {
            string projectPath = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle).Path;
            return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(projectPath),
                System.IO.Path.GetFileNameWithoutExtension(projectPath) + "." + GetAppName() + ".xml");
        }

        /// <summary>A symbol application of its own is generated again and its XML written for the target.</summary>
        internal void UpdateOnTarget(bool bOnlineChange)
        {
            bool bRunStart;
            SymbolConfigSignatureTable usedSigTable, usedTypeTable;
            GenerateLanguageModelAndXmlExportFile(out bRunStart, out usedSigTable, out usedTypeTable);
        }

        /// <summary>Writes the XML export file of the application's symbols.</summary>
        internal void GenerateXmlExportfile(out bool bRunStart, out SymbolConfigSignatureTable usedSigTable, out SymbolConfigSignatureTable usedTypeTable)
        {
            SymbolConfigDataModel model = CreateDataModel(out bRunStart, out usedSigTable, out usedTypeTable);
            if (model != null)
                XmlExportWriter.WriteXmlFile(GetXMLFilename(), model);
        }

        /// <summary>
        /// The language model of the symbols (the text the compile adds to the application), with
        /// the XML export file written beside the project; null when nothing can be generated.
        /// </summary>
        internal string GenerateLanguageModelAndXmlExportFile(out bool bRunStart, out SymbolConfigSignatureTable usedSigTable, out SymbolConfigSignatureTable usedTypeTable)
        {
            SymbolConfigDataModel model = CreateDataModel(out bRunStart, out usedSigTable, out usedTypeTable);
            if (model == null)
                return null;
            _cachedLanguageModel = TextualLanguageModelWriter.GetLanguageModel(model);
            XmlExportWriter.WriteXmlFile(GetXMLFilename(), model);
            return _cachedLanguageModel;
        }

        /// <summary>
        /// The data model of the symbols over the application's compiled code; its messages are
        /// reported. The tables are the configuration as it was used; bRunStart tells that
        /// configured types changed, so the tables are to be stored back.
        /// </summary>
        private SymbolConfigDataModel CreateDataModel(out bool bRunStart, out SymbolConfigSignatureTable usedSigTable, out SymbolConfigSignatureTable usedTypeTable)
        {
            bRunStart = false;
            usedSigTable = new SymbolConfigSignatureTable(SelectedSignatures);
            usedTypeTable = new SymbolConfigSignatureTable(SelectedTypes);
            ICompileContext context = _metaObject != null ? APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(ApplicationGuid) : null;
            if (context == null)
            {
                Common.AddSymbolConfigurationMessage(string.Format(Strings.SymbolConfig_Error_ApplicationNotCompiled, ApplicationName), Severity.Error);
                return null;
            }
            var model = new CompiledSymbolConfigDataModel(this, context);
            foreach (IMessage message in model.Messages)
                Common.AddSymbolConfigurationMessage(message.Text, message.Severity);
            return model;
        }

        /// <summary>Programs, global variable lists and function blocks are the top level signatures.</summary>
        internal bool IsValidTopLevelSignature(ISignature6 signature, out bool isFunctionBlockLike, out bool isCallable)
        {
            isFunctionBlockLike = signature.POUType == Operator.FunctionBlock || signature.POUType == Operator.Program;
            isCallable = signature.POUType == Operator.Function || isFunctionBlockLike;
            return signature.POUType == Operator.Program || signature.POUType == Operator.GVL || signature.POUType == Operator.FunctionBlock;
        }

        /// <summary>
        /// Gives a matcher for the attribute names the symbols carry: 0 lets every attribute
        /// pass, 1 the names listed (separated by commas or semicolons) in the filter data, any
        /// other value none.
        /// </summary>
        internal Predicate<string> GetMatcherForFilterType(int filterType, string filterData)
        {
            switch (filterType)
            {
                case 0:
                    return name => true;
                case 1:
                    var names = new HashSet<string>((filterData ?? string.Empty).Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()), StringComparer.OrdinalIgnoreCase);
                    return name => names.Contains(name);
                default:
                    return name => false;
            }
        }

        #region Rules of the symbolic access

        internal static bool IsPropertyVariable(IVariable variable)
        {
            return variable.GetFlag(VarFlag.Property);
        }

        /// <summary>
        /// A property is monitored through its getter when it carries the attribute
        /// 'monitoring' := 'call', as its variable with 'monitoring' := 'variable'; other
        /// variables are not monitored properties.
        /// </summary>
        internal static PropertyMonitoringKind CheckPropertyMonitoringType(IVariable variable)
        {
            if (!IsPropertyVariable(variable))
                return PropertyMonitoringKind.None;
            string monitoring = variable.GetAttributeValue(CompileAttributes.ATTRIBUTE_MONITORING);
            if (string.Equals(monitoring, CompileAttributes.ATTRIBUTEVALUE_CALL, StringComparison.OrdinalIgnoreCase))
                return PropertyMonitoringKind.CallMonitored;
            if (string.Equals(monitoring, CompileAttributes.ATTRIBUTEVALUE_VARIABLE, StringComparison.OrdinalIgnoreCase))
                return PropertyMonitoringKind.VariableMonitored;
            return PropertyMonitoringKind.None;
        }

        internal static bool IsValidCallProperty(IVariable variable)
        {
            return CheckPropertyMonitoringType(variable) == PropertyMonitoringKind.CallMonitored;
        }

        /// <summary>
        /// The variables of a signature with the signature that declares each: those of its base
        /// signatures first, then its own.
        /// </summary>
        internal static void GetAllVariables(LList<KeyValuePair<IVariable3, ISignature>> allVars, ISignature signature, Func<ISignature, ISignature6> getBaseSignature)
        {
            ISignature6 baseSignature = getBaseSignature(signature);
            if (baseSignature != null && baseSignature != signature)
            {
                GetAllVariables(allVars, baseSignature, getBaseSignature);
            }
            foreach (IVariable variable in signature.All ?? new IVariable[0])
            {
                allVars.Add(new KeyValuePair<IVariable3, ISignature>((IVariable3)variable, signature));
            }
        }

        /// <summary>
        /// The access that the attribute 'symbol' gives: on the variable, else on the signature
        /// that declares it ("none", "read", "write", "readwrite"); without the attribute,
        /// saCompiler is Executable (not configured). The result caps the access: temporary
        /// variables get none, constants read only.
        /// </summary>
        internal static SymbolAccess CheckVariableWithSymbolicAccessByAttributes(Func<IVariable, ISignature6> getSignature, Func<ISignature, ISignature6> getBaseSignature,
            ISignature currentSignature, ISignature originatingSignature, IVariable variable, SymbolConfigSignatureTable configured, out SymbolAccess saCompiler,
            SymbolConfigMessageHandler messages, bool simulationModeInputsAreWriteable, bool includeExecutables)
        {
            string value = variable.GetAttributeValue("symbol");
            if (value == null && originatingSignature != null)
                value = originatingSignature.GetAttributeValue("symbol");
            if (value == null && currentSignature != null)
                value = currentSignature.GetAttributeValue("symbol");
            saCompiler = value == null ? SymbolAccess.Executable : ParseAccess(value);

            if (variable.GetFlag(VarFlag.VAR_TEMP))
                return SymbolAccess.None;
            if (variable.GetFlag(VarFlag.CONSTANT))
                return SymbolAccess.ReadOnly;
            return SymbolAccess.ReadWrite;
        }

        internal static SymbolAccess ParseAccess(string value)
        {
            switch ((value ?? string.Empty).Trim().ToLowerInvariant())
            {
                case "read":
                case "readonly":
                    return SymbolAccess.ReadOnly;
                case "write":
                case "writeonly":
                    return SymbolAccess.WriteOnly;
                case "readwrite":
                    return SymbolAccess.ReadWrite;
                default:
                    return SymbolAccess.None;
            }
        }

        /// <summary>The IEC text of an array type, e.g. "ARRAY [0..9] OF INT".</summary>
        /// <remarks>Before the compile the borders are written as they are declared (a literal or a constant's name).</remarks>
        internal static string GetArrayTypePrecompile(IArrayType type, IPrecompileScope scope)
        {
            var sb = new StringBuilder("ARRAY [");
            IArrayDimension[] dimensions = type.Dimensions ?? new IArrayDimension[0];
            for (int i = 0; i < dimensions.Length; i++)
            {
                if (i > 0)
                    sb.Append(", ");
                sb.Append(dimensions[i].LowerBorder);
                sb.Append("..");
                sb.Append(dimensions[i].UpperBorder);
            }
            sb.Append("] OF ");
            sb.Append(type.Base);
            return sb.ToString();
        }

        /// <summary>The text of an attribute as the symbols carry it: the name, or name:=value.</summary>
        internal static string GenerateAttributeContentString(string name, string value)
        {
            return string.IsNullOrEmpty(value) ? name : name + ":=" + value;
        }

        /// <summary>
        /// The name of the library among the referenced ones that stands for the given one (same
        /// name, any version); found tells whether the exact one is referenced.
        /// </summary>
        internal static string FindCorrelatingLibIf(string library, string[] referencedLibraries, out bool found)
        {
            found = false;
            if (referencedLibraries == null)
                return null;
            string name = library.Split(',')[0].Trim();
            string correlating = null;
            foreach (string referenced in referencedLibraries)
            {
                if (string.Equals(referenced, library, StringComparison.OrdinalIgnoreCase))
                    found = true;
                if (correlating == null && string.Equals(referenced.Split(',')[0].Trim(), name, StringComparison.OrdinalIgnoreCase))
                    correlating = referenced;
            }
            return correlating;
        }

        /// <summary>The version of the schema of the exported XML.</summary>
        internal static string ReadSchemaVersion()
        {
            using (var reader = XmlReader.Create(new System.IO.MemoryStream(Properties.Resources.SymbolconfigurationSchemaXsd)))
            {
                reader.MoveToContent();
                return reader.GetAttribute("version");
            }
        }

        #endregion
    }
}
