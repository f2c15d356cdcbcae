using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Compression.Checksums;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    using Trace = System.Diagnostics.Trace; // PELTELOR.ElreVia.Trace is a namespace here

    /// <summary>
    /// Derived classes implement the abstract lookups below; this base owns the export collections,
    /// the build sequence and the checksum, and inherits message reporting (AddMessage) and the
    /// configuration object (Instance) from SymbolConfigMessageHandler.
    /// </summary>
    abstract class SymbolConfigDataModel : SymbolConfigMessageHandler
    {
        /// <summary>
        /// <para>A list that contains all exported types in a defined and reproducable order (see <see cref="ExportedTypesSignature.SortOrderRank"/>).
        /// It can be retrieved with the property <see cref="AllExportedTypesSorted"/>.</para>
        /// </summary>
        LList<ExportedTypesSignature> _allExportedTypesSorted;
        /// <summary>
        /// <para>A list that contains all exported types <b>unsorted</b>. If your consumers rely on a certain order you
        /// should use <see cref="AllExportedTypesSorted"/> instead. This list contains the types in the order in which they are created by CODEGEN.
        /// Because of that it can be very error-prone. In some stages of the export some members of this list may be <see langword="null"/>. Generally this collection
        /// should be used very sparsly.</para>
        /// <para>Combining it with <see cref="AllExportedTypesSorted"/> is also very error-prone because <see cref="AllExportedTypesSorted"/> may or may not be
        /// calculated when this list is used.</para>
        /// </summary>
        protected readonly LList<ExportedTypesSignature> AllExportedTypes = new LList<ExportedTypesSignature>();
        /// <summary>
        /// Every name handed out by GetUniqueVariableName is recorded here; the comparer ignores
        /// case, so "Abc" and "ABC" count as one name. The same set is passed to ConstantStringIds
        /// in the constructor.
        /// </summary>
        readonly LHashSet<string> _usedVariableNames = new LHashSet<string>(StringComparer.OrdinalIgnoreCase);
        internal readonly UniqueStringIdGenerator ConstantStringIds;
        /// <summary>
        /// Keyed by compiler signature: AddStaticVariable and CreateCallablesFor look entries up
        /// with TryGetValue, and CreateSignatureTrees, CalculateCycles, CreateNameSpaceTree and
        /// both checksum methods iterate it in insertion order.
        /// </summary>
        internal readonly KeyedSignatureList ExportedTopLevelSignatures = new KeyedSignatureList();
        /// <summary>
        /// Each KeyedDict takes the lambda that reads the key from a stored value. Any entry added
        /// to these dictionaries or to ExportedBiITypes must also be appended to AllExportedTypes,
        /// because AllExportedTypesCount asserts that the summed counts equal
        /// AllExportedTypes.Count.
        /// </summary>
        internal readonly KeyedDict<IType, ExportedCompiledTypeSignature> ExportedBasicTypes = new KeyedDict<IType, ExportedCompiledTypeSignature>(s => s.CompilerType);
        internal readonly KeyedDict<IType, ExportedByteAddressedIOArraySignature> ExportedByteAddressedIOArrayTypes = new KeyedDict<IType, ExportedByteAddressedIOArraySignature>(s => s.CompilerType);
        internal readonly KeyedDict<ISignature, ExportedUserDefTypeSignature> ExportedStructLikeUserDefTypes = new KeyedDict<ISignature, ExportedUserDefTypeSignature>(s => s.Signature);
        internal readonly KeyedDict<ISignature, ExportedUnionTypeSignature> ExportedUnionUserDefTypes = new KeyedDict<ISignature, ExportedUnionTypeSignature>(s => s.Signature);
        internal readonly KeyedDict<IType, ExportedPropertySignature> ExportedPropertyTypes = new KeyedDict<IType, ExportedPropertySignature>(s => s.CompilerType);
        internal readonly KeyedDict<ISignature, ExportedExecutableSignature> ExportedExecutableTypes = new KeyedDict<ISignature, ExportedExecutableSignature>(s => s.Signature);
        /// <summary>
        /// Keyed by a byte and kept in key order by SortedDictionary; its count is part of the
        /// AllExportedTypesCount sum.
        /// </summary>
        internal readonly SortedDictionary<byte, ExportedBitFieldSignature> ExportedBiITypes = new SortedDictionary<byte, ExportedBitFieldSignature>();
        /// <summary>
        /// Candidates collected while types are built; FilterPotentiallyIngoreableParameterTypes
        /// keeps only the ones no exported member refers to and then deletes them. That method
        /// casts every entry to ExportedCompiledTypeSignature, so only such types may be added
        /// here.
        /// </summary>
        internal readonly HashSet<ExportedTypesSignature> PotentiallyIngorableDereferencedParameterTypes = new HashSet<ExportedTypesSignature>();
        internal readonly NameSpaceRootNode NameSpaceRoot;
        internal readonly SymbolConfigSignatureTable ConfiguredSignatures;
        internal readonly SymbolConfigSignatureTable ConfiguredTypes;
        internal readonly System.Version LibVersion;
        internal readonly IPlcLogicObject PlcLogic;
        /// <summary>
        /// Assigned in BuildDataTree by CalculateCRC32V2 or by CalculateCRC32, depending on
        /// CompilerVersions.GE_V35_7_0.
        /// </summary>
        internal uint ChecksumCrc32;
        internal readonly string AppName;
        internal readonly string ProjectName;
        internal readonly string[] AppNameSplit;
        internal readonly bool GenerateAsSeparateApplication;
        internal readonly bool GenerateAddressInfo;
        internal readonly bool SupportOpcua;
        internal readonly bool LatencyOptimizationEnabled;
        internal readonly bool SimulationModeInputsAreWriteable;
        internal readonly bool NeedAttributes;
        internal readonly bool NeedComments;
        internal readonly bool NeedTypeNodeCommentsOrAttributes;
        internal readonly bool IncludeAttributesInRuntime;
        internal readonly bool IncludeCommentsInRuntime;
        internal readonly bool IncludeTypeNodeAttributesInRuntime;
        internal readonly bool WriteAttributesForBranchNodes;
        internal readonly bool IncludeContentFeatureFlagsInRuntime;
        internal readonly bool IncludeUnconfiguredExecutables;
        internal readonly bool IncludeExecutables;
        internal readonly bool PropertyFixForSp10;
        internal readonly bool ReferenceFixForSp11;
        internal readonly bool TypeMemberAttributeFixForSp11Patch1;
        internal readonly bool GenerateSubrangeType;
        internal readonly bool GenerateSortedTypeMemberList;
        internal readonly SymbolConfigContentFeatureFlags EffectiveContentFeatureFlags;

        /// <summary>
        /// These field initializers run before the constructor body, so the flags read the compiler
        /// version checks and Common.DebugActive independently of the configuration object.
        /// </summary>
        internal readonly bool DebugOutput = Common.DebugActive;
        internal readonly bool FlagInheritedMembers = CompilerVersions.GE_V35_7_0;
        internal readonly bool GenerateExplicitOffsets = CompilerVersions.GE_V35_7_0;
        internal readonly bool FixForEmptyArrays = CompilerVersions.GE_V35_7_40;
        internal readonly SymbolCommentFilterType EffectiveCommentFilterSelection;
        /// <summary>
        /// Built in the constructor from the effective attribute filter type and its filter data
        /// via Instance.GetMatcherForFilterType.
        /// </summary>
        internal readonly Predicate<string> AttributeNameFilter;

        internal readonly AbstractClientSideLayoutCalculator Calculator;


        /// <summary>
        /// Overload taking a bit offset; GetBitOffset below yields the byte? form such a call can
        /// take.
        /// </summary>
        internal abstract ExportedTypesSignature EnsureTypesPresent(IVariable exportedVariable, ISignature contextSignature, byte? bitOffset);
        internal abstract ExportedByteAddressedIOArraySignature EnsureByteAddressedArrayTypesPresent(IVariable variable, ISignature contextSignature);
        /// <summary>
        /// EnsureTypesPresent(IType, ISignature) calls this first and passes the result to
        /// EnsureUnifiedTypesPresent, where it becomes the lookup key in ExportedBasicTypes.
        /// </summary>
        internal abstract IType Unify(IType compiledType, ISignature contextSignature);
        internal abstract ISignature6 GetBaseSignature(ISignature signature);
        internal abstract ISignature6 GetSignature(IUserdefType userDefType);
        internal abstract ISignature6 GetSignature(IVariable variable);
        internal abstract ISignature GetSignature(IEnumType2 enumType);
        internal abstract int GetSize(IType type, ISignature contextSignature);
        public abstract ISignature[] FindSignature(string name);
        internal abstract IType GetBaseTypeForAliasType(IType compiledType, ISignature signature);
        internal abstract IType GetBaseTypeForEnumType(IType compiledType, ISignature signature);
        internal abstract IType GetBaseType(IType compiledType);
        internal abstract string CreateArrayName(IType compiledType, ISignature contextSignature);
        internal abstract void GetArrayBorders(IArrayDimension dimension, ISignature contextSignature, out int lowerBorder, out int upperBorder);
        internal abstract Func<IVariable, ILiteralValue> CreateEnumInitialValueGetter(ISignature signature);
        internal abstract void GetSubrangeBorders(ISubrangeType subRangeType, ISignature contextSignature, out ILiteralValue lowerBorder, out ILiteralValue upperBorder);
        internal abstract IScopeWrapper CreateSignatureScope(ISignature signature);
        internal abstract IScopeWrapper Scope { get; }

        /// <summary>
        /// includeUnconfiguredExecutables only has an effect when IncludeExecutables evaluates to
        /// true.
        /// </summary>
        internal SymbolConfigDataModel(SymbolConfigObject instance, bool includeUnconfiguredExecutables = false)
            : base(instance)
        {
            // The generator receives the same case-insensitive name set that GetUniqueVariableName
            // fills.
            ConstantStringIds = new UniqueStringIdGenerator(_usedVariableNames);

            Instance.TryToInsertIecVaraccessLibrary();

            EffectiveCommentFilterSelection = Instance.EffectiveSymbolCommentFilterType;
            EffectiveContentFeatureFlags = Instance.EffectiveContentFeatureFlags;

            {
                // The attribute matcher is derived once here; later code reads only
                // AttributeNameFilter.
                var filterType = Instance.EffectiveSymbolAttributeFilterType;
                var filterData = Instance.SymbolAttributeFilterData;
                AttributeNameFilter = Instance.GetMatcherForFilterType(filterType, filterData);
            }

            {
                bool generateAsSeparateApp = Instance.GenerateAsSeparateApplication;

                // The requested setting is turned off, with a warning, only when
                // CompilerVersions.GE_V35_10_0 is set and the object sits below a device
                // application; in every other case the instance value is kept.
                if (generateAsSeparateApp && CompilerVersions.GE_V35_10_0 && Instance.IsBelowDeviceApplication)
                {
                    AddMessage(Strings.SymbolConfig_Warning_DevAppGenerateAsSeparateApp, Severity.Warning);
                    generateAsSeparateApp = false;
                }

                GenerateAsSeparateApplication = generateAsSeparateApp;
            }
            GenerateAddressInfo = Instance.GenerateAddressInfo;
            SupportOpcua = Instance.SupportOPCUA;
            LibVersion = Instance.LibVersion;
            LatencyOptimizationEnabled = Instance.LatencyOptimizationEnabled;

            // Branch-node attributes need OPC UA support plus the GE_V35_9_0 compiler check.
            WriteAttributesForBranchNodes = SupportOpcua && CompilerVersions.GE_V35_9_0;

            PropertyFixForSp10 = CompilerVersions.GE_V35_10_0 && LibVersion >= new System.Version(3, 5, 10, 00);
            ReferenceFixForSp11 = CompilerVersions.GE_V35_11_0 && LibVersion >= new System.Version(3, 5, 11, 00);
            TypeMemberAttributeFixForSp11Patch1 = SupportOpcua && CompilerVersions.GE_V35_11_10 && LibVersion >= new System.Version(3, 5, 11, 10);
            GenerateSubrangeType = CompilerVersions.GE_V35_11_0 && LibVersion >= new System.Version(3, 5, 11, 00);

            IncludeContentFeatureFlagsInRuntime = CompilerVersions.GE_V35_11_0 && LibVersion >= new System.Version(3, 5, 11, 00);
            GenerateSortedTypeMemberList = CompilerVersions.GE_V35_12_0;

            IncludeExecutables = (CompilerVersions.GE_V35_11_0 && LibVersion >= new System.Version(3, 5, 11, 00) && EffectiveContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.ExecutablesWithSymbolicAccess));
            // Unconfigured executables are never included without IncludeExecutables, whatever the
            // caller passed.
            this.IncludeUnconfiguredExecutables = IncludeExecutables && includeUnconfiguredExecutables;

            // The Need* flags are true if either of the two related content features is set; the
            // Include*InRuntime flags below each test a single feature.
            NeedAttributes = EffectiveContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.IncludeIecAttributeNames)
                || EffectiveContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.IncludeQualityAndIdenticationProperties);
            NeedComments = EffectiveContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.IncludeIecComments)
                || EffectiveContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.IncludeElreviaComments);
            NeedTypeNodeCommentsOrAttributes = EffectiveContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.IncludeTypeNodeComments)
                || EffectiveContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.IncludeTypeNodeAttributes);

            IncludeAttributesInRuntime = EffectiveContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.IncludeIecAttributeNames);
            IncludeCommentsInRuntime = EffectiveContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.IncludeIecComments);
            // True only when IEC attributes or IEC comments go to the runtime and
            // IncludeTypeNodeComments is also set; the IncludeTypeNodeAttributes flag is not
            // tested here.
            IncludeTypeNodeAttributesInRuntime = (IncludeAttributesInRuntime || IncludeCommentsInRuntime) && EffectiveContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.IncludeTypeNodeComments);

            PlcLogic = Instance.GetPlcLogicObject();
            SimulationModeInputsAreWriteable = Instance.SimulationModeInputsAreWriteable;

            // Two separate tables are built, one for the selected signatures and one for the
            // selected types; TypesWereModified below asks both.
            ConfiguredSignatures = new SymbolConfigSignatureTable(Instance.SelectedSignatures);
            ConfiguredTypes = new SymbolConfigSignatureTable(Instance.SelectedTypes);

            // we can get the path here, because offline is always FileSource
            string projectPath = APEnvironment.Engine.Projects.GetProjectByHandle(ProjectHandle).Path; ;
            // Only the file name without extension is kept, e.g. a project file "Plant.project"
            // gives "Plant".
            ProjectName = Path.GetFileNameWithoutExtension(projectPath);
            AppName = Instance.GetAppName();
            // Splits on every dot, e.g. "Dev.App" gives ["Dev", "App"]; a name without dots gives
            // a single element.
            AppNameSplit = AppName.Split(new char[] { '.' });

            // IMPORTANT: This has to be the last invocation before creating data tree!
            NameSpaceRoot = new NameSpaceRootNode(this);

            // Asked for after NameSpaceRoot exists and receives this model; BuildDataTree later
            // calls its CalculateOutputOffsets.
            Calculator = Instance.GetOutputLayoutCalculator(this);
        }

        /// <summary>
        /// The order of steps matters: types and top-level signatures must all exist before the
        /// name space tree, cycles, ranks and checksum are computed, and ranks must exist before
        /// AllExportedTypesSorted is first read.
        /// </summary>
        protected void BuildDataTree()
        {
            // Consistency problems are only turned into messages at their reported positions; the
            // loop does not stop the build, whatever their severity.
            IList<ISignature> compiledSignatures = GetAllSignatures();

            SymbolConfigConsistencyChecker symbolConfigConsistencyChecker = new SymbolConfigConsistencyChecker(this.Instance, compiledSignatures);
            foreach (SymbolConfigConsistencyProblem symbolConfigConsistencyProblem in symbolConfigConsistencyChecker.Check())
            {
                AddMessage(symbolConfigConsistencyProblem.Message, ObjectGuid, ProjectHandle, symbolConfigConsistencyProblem.Position, 0, 1, symbolConfigConsistencyProblem.Severity);
            }

            // Fills ExportedTopLevelSignatures and, through the EnsureTypesPresent calls made
            // while members are added, the exported type collections.
            CreateSignatureTrees(compiledSignatures);

            // With direct IO access enabled on a GE_V35_8_0 compiler, DirectIoHelper adds further
            // export signatures to this model before the name space tree is built, so they take
            // part in it.
            if (CompilerVersions.GE_V35_8_0 && Instance.EnableDirectIoAccessSetting)
            {
                var instance = new DirectIoHelper(Instance);
                instance.AddExportSignatures(this);
            }

            CreateNameSpaceTree();

            // Cycle checking and ranking come before the checksum because CalculateCRC32V2 may
            // iterate AllExportedTypesSorted, whose order comes from the ranks computed by
            // CalculateTypeOrder.
            CalculateCycles();
            CalculateTypeOrder();
            // The V2 checksum covers names, access, name spaces and type data; the older one
            // covers only top-level signature CRCs, member names and access.
            if (CompilerVersions.GE_V35_7_0)
            {
                ChecksumCrc32 = CalculateCRC32V2();
            }
            else
            {
                ChecksumCrc32 = CalculateCRC32();
            }

            // Output offsets are computed over the ranked order.
            Calculator.CalculateOutputOffsets(AllExportedTypesSorted);

            SymbolConfigOpcUaTargetSetting client;
            SymbolConfigOpcUaTargetSetting server;
            Instance.GetOpcUaTargetSettings(out client, out server, s => AddMessage(s, Severity.Warning));
        }

        /// <summary>
        /// On first read the list is copied from AllExportedTypes and sorted by
        /// CompareBySortOrderRank; later reads return the cached copy. Types added after that first
        /// read are not in the copy, and the assertion below then fails.
        /// </summary>
        internal IEnumerable<ExportedTypesSignature> AllExportedTypesSorted
        {
            get
            {
                if (_allExportedTypesSorted == null)
                {
                    _allExportedTypesSorted = new LList<ExportedTypesSignature>(AllExportedTypes);
                    _allExportedTypesSorted.Sort(ExportedTypesSignature.CompareBySortOrderRank);
                }

                Trace.Assert(_allExportedTypesSorted.Count == AllExportedTypesCount);

                return _allExportedTypesSorted;
            }
        }
        /// <summary>
        /// Returns the live list in creation order; the assertion checks it against the per-kind
        /// dictionary counts.
        /// </summary>
        internal IEnumerable<ExportedTypesSignature> AllExportedTypesUnsorted {
            get {
                Trace.Assert(AllExportedTypesCount == AllExportedTypes.Count);
                return AllExportedTypes;
            }
        }
        /// <summary>
        /// Sums the seven per-kind collections; the assertion enforces that every exported type is
        /// in exactly one of them and in AllExportedTypes, e.g. 4 basic, 2 struct-like and 1
        /// executable type require AllExportedTypes.Count to be 7.
        /// </summary>
        internal int AllExportedTypesCount
        {
            get
            {
                var res =
                    ExportedBasicTypes.Count +
                    ExportedStructLikeUserDefTypes.Count +
                    ExportedUnionUserDefTypes.Count +
                    ExportedBiITypes.Count +
                    ExportedPropertyTypes.Count +
                    ExportedByteAddressedIOArrayTypes.Count +
                    ExportedExecutableTypes.Count;
                Trace.Assert(res == AllExportedTypes.Count);
                return res;
            }
        }

        /// <summary>
        /// The index is the dictionary count before the add, so indices run 0, 1, 2 in call order;
        /// the third call gets index 2. Adding to both collections keeps the count invariant.
        /// </summary>
        internal void AddExportedExecutableSignature(ExportedExecutableSignature callable)
        {
            callable.SetCallableIndex(ExportedExecutableTypes.Count);
            ExportedExecutableTypes.Add(callable);
            AllExportedTypes.Add(callable);
        }

        /// <summary>
        /// Fixed limit of 3 array dimensions.
        /// </summary>
        internal int MaximumArrayDimensions { get { return 3; } }

        /// <summary>
        /// Walks each top-level variable's type graph with a visited set compared by reference, so
        /// two distinct objects that compare equal are tracked separately. The set is cleared per
        /// variable, so a type reached from one variable does not count as visited for the next.
        /// </summary>
        void CalculateCycles()
        {
            HashSet<ExportedTypesSignature> alreadyVisitedTypes = new HashSet<ExportedTypesSignature>(IdentityComparer<ExportedTypesSignature>.Instance);
            foreach (AbstractTopLevelSignature topLevelSignature in ExportedTopLevelSignatures)
            {
                foreach (AbstractExportedVariable exportedVariable in topLevelSignature.ExportedMembers)
                {
                    alreadyVisitedTypes.Clear();
                    exportedVariable.CheckTypeRecursively(alreadyVisitedTypes);
                }
            }
        }

        /// <summary>
        /// Iterates the unsorted list because the sorted one depends on the ranks computed here;
        /// each type starts with an empty visited set.
        /// </summary>
        void CalculateTypeOrder()
        {
            HashSet<ExportedTypesSignature> alreadyVisitedTypes = new HashSet<ExportedTypesSignature>(IdentityComparer<ExportedTypesSignature>.Instance);
            foreach (ExportedTypesSignature exportType in AllExportedTypes)
            {
                alreadyVisitedTypes.Clear();
                exportType.CalculateSortOrderRank(alreadyVisitedTypes);
            }
        }

        /// <summary>
        /// Replaces every character that is not a Unicode letter or digit with '_', appends "_0"
        /// when the result ends with one of the suffix strings, and then numbers duplicates.
        /// Example: "my.var" becomes "my_var"; if "my_var" is already taken the loop tries
        /// "my_var_1", then "my_var_2", and returns the first free one. An empty base name gives ""
        /// first and "_1" next.
        /// </summary>
        internal string GetUniqueVariableName(string baseName)
        {
            int i = 1;

            StringBuilder replaced = new StringBuilder(baseName.Length);
            foreach (Char c in baseName)
            {
                // One character is replaced by one underscore, so the length stays the same; "a-b
                // c" becomes "a_b_c".
                if (Char.IsLetterOrDigit(c) == false)
                {
                    replaced.Append('_');
                }
                else
                {
                    replaced.Append(c);
                }
            }
            string variableName = replaced.ToString();

            //Suffix (__BYTE, __INT, ...) are not allowed as name start of data elements (_SubB32)
            foreach (string suffix in SuffixType.ALL_SUFFIX_STRINGS)
            {
                // The comparison ignores case, and the break keeps it to a single "_0" even if
                // several suffixes match.
                if (variableName.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
                {
                    variableName = variableName + "_0";
                    break;
                }
            }

            string serialName = variableName;

            // Numbering starts at 1 from the adjusted name, and lookups ignore case, so "X_1" is
            // taken if "x_1" was handed out.
            while (_usedVariableNames.Contains(serialName))
            {
                serialName = string.Format("{0}_{1}", variableName, i);
                ++i;
            }

            // Recorded so that later calls, and ConstantStringIds sharing the set, see the name as
            // used.
            _usedVariableNames.Add(serialName);
            return serialName;
        }

        /// <summary>
        /// Adds every exported variable of every top-level signature to NameSpaceRoot, in the order
        /// of ExportedTopLevelSignatures.
        /// </summary>
        void CreateNameSpaceTree()
        {
            foreach (AbstractTopLevelSignature topLevel in ExportedTopLevelSignatures)
            {
                foreach (AbstractExportedVariable var in topLevel.ExportedMembers)
                {
                    NameSpaceRoot.Add(var);
                }
            }
        }

        // result has to be the same when using CRC32 on a little endian system
        private uint CalculateCRC32V2()
        {
            // Feeds, in order, each top-level signature's CRC attribute and its variables' names,
            // access and name space parts, then the type data of user-defined and enum types. Any
            // change in feed order, separators or value types changes the result, so the order
            // below has to stay as it is.
            CRCSum32 crcSum32 = new CRCSum32();

            foreach (AbstractTopLevelSignature topLevelType in ExportedTopLevelSignatures)
            {
                string signCRC = topLevelType.Signature.GetAttributeValue(CompileAttributes.ATTRIBUTE_SIGNATURE_CRC);
                // A missing CRC attribute is hashed as the empty string.
                crcSum32.CRC32Update(signCRC ?? "");

                foreach (AbstractExportedVariable var in topLevelType.ExportedMembers)
                {
                    // NOTE: unfortunately old SymbolFiles did not export the names of members where no client access is granted 
                    // which leads to checksum creation with names removed
                    // however if static or global variables didn't had access at all (thus full VAR CONSTANT), no check sum was produced
                    // this made it possible to circumvent access control
                    if (var.Variable == null)
                    {
                        // Without a compiler variable the exported name is hashed; otherwise the
                        // variable's OrgName is used.
                        crcSum32.CRC32Update(var.Name);
                    }
                    else
                    {
                        crcSum32.CRC32Update(var.Variable.OrgName);
                    }
                    crcSum32.CRC32Update((byte)':');
                    crcSum32.CRC32Update((int)var.EffectiveAccess);
                    // Each part is preceded by '.', so name space parts ["A", "B"] feed ".A.B"
                    // after the access value.
                    foreach (string nameSpacePart in var.EffectiveNameSpace)
                    {
                        crcSum32.CRC32Update((byte)'.');
                        crcSum32.CRC32Update(nameSpacePart);
                    }
                }
            }

            // while ELREVIA Online uses an unsorted collection after SP7, CODEGEN sorts the collection
            // that is used to build the list of names that are scanned for building the CRC
            // otherwise CRC scan would not match
            foreach (ExportedTypesSignature exportType in CompilerVersions.GE_V35_8_0
                ? AllExportedTypesSorted
                : AllExportedTypesUnsorted)
            {
                {
                    // User-defined types hash their CRC attribute, ':', and per member the name or
                    // OrgName, '.', the client offset, '.', and the access; the continue skips the
                    // enum test.
                    AbstractExportedUserDefTypeSignature userDefinedType = exportType as AbstractExportedUserDefTypeSignature;
                    if (userDefinedType != null)
                    {
                        string signCRC = userDefinedType.Signature.GetAttributeValue(CompileAttributes.ATTRIBUTE_SIGNATURE_CRC);
                        crcSum32.CRC32Update(signCRC ?? "");

                        crcSum32.CRC32Update((byte)':');

                        // The code generation needs only the total size of a used typeclass instance.
                        // Therefore the single typeclass members can be resorted without a performance disadvantage.
                        foreach (AbstractExportedTypeMember exportedTypeClassMember in userDefinedType.ExportedMembers)
                        {
                            if (exportedTypeClassMember.Variable == null)
                            {
                                crcSum32.CRC32Update(exportedTypeClassMember.Name);
                            }
                            else
                            {
                                crcSum32.CRC32Update(exportedTypeClassMember.Variable.OrgName);
                            }
                            crcSum32.CRC32Update((byte)'.');
                            // The member's ClientOffset is part of the checksum, so a changed
                            // member layout yields a different value.
                            crcSum32.CRC32Update(exportedTypeClassMember.ClientOffset);
                            crcSum32.CRC32Update((byte)'.');
                            crcSum32.CRC32Update((int)exportedTypeClassMember.EffectiveAccess);
                        }
                        continue;
                    }
                }

                {
                    // Enums hash their CRC attribute and base type class; types that are neither
                    // user-defined nor enum add nothing to the checksum.
                    ExportedEnumSignature exportedEnumSignature = exportType as ExportedEnumSignature;
                    if (exportedEnumSignature != null)
                    {
                        string signCRC = exportedEnumSignature.Signature.GetAttributeValue(CompileAttributes.ATTRIBUTE_SIGNATURE_CRC);
                        crcSum32.CRC32Update(signCRC ?? "");

                        var typeClass = exportedEnumSignature.BaseType.Class;
                        crcSum32.CRC32Update((int)typeClass);

                        // Initial values only count when OPC UA is supported, and only signed,
                        // unsigned and Bool literals are hashed; other kinds are skipped.
                        if (SupportOpcua)
                        {
                            foreach (var lv in exportedEnumSignature.InitialValues)
                            {
                                switch (lv.KindOf)
                                {
                                    case KindOfLiteral.SignedLong: crcSum32.CRC32Update(lv.SignedLong); break;
                                    case KindOfLiteral.UnsignedLong: crcSum32.CRC32Update(lv.UnsignedLong); break;
                                    case KindOfLiteral.Bool: crcSum32.CRC32Update(lv.Bool); break;
                                    default: break;
                                }
                            }
                        }
                    }
                }
            }

            return crcSum32.CurrentSum;
        }

        /// <summary>
        /// Covers only top-level signatures: the CRC attribute parsed as uint and fed as int, then
        /// each variable's OrgName as UTF-16 little-endian bytes (Encoding.Unicode) and its access
        /// value.
        /// </summary>
        private uint CalculateCRC32()
        {
            Crc32 calculatedCRC = new Crc32();

            foreach (AbstractTopLevelSignature topLevelType in ExportedTopLevelSignatures)
            {
                uint signCRC = uint.Parse(topLevelType.Signature.GetAttributeValue(CompileAttributes.ATTRIBUTE_SIGNATURE_CRC));
                calculatedCRC.Update((int)signCRC);

                foreach (AbstractExportedVariable var in topLevelType.ExportedMembers)
                {
                    calculatedCRC.Update(Encoding.Unicode.GetBytes(var.Variable.OrgName));
                    calculatedCRC.Update((int)var.EffectiveAccess);
                }
            }

            return (uint)calculatedCRC.Value;
        }

        /// <summary>
        /// True if either the configured signatures or the configured types table reports modified
        /// types.
        /// </summary>
        internal bool TypesWereModified
        {
            get { return ConfiguredSignatures.TypesWereModified || ConfiguredTypes.TypesWereModified; }
        }

        NamespaceDerivation _namespaceDerivation;
        /// <summary>
        /// Created by the configuration object on first access and reused afterwards.
        /// </summary>
        internal NamespaceDerivation NamespaceDerivation
        {
            get
            {
                if (_namespaceDerivation == null)
                {
                    _namespaceDerivation = Instance.CreateNamespaceDerivation();
                }

                return _namespaceDerivation;
            }
        }

        /// <summary>
        /// For each valid top-level signature, collects its variables into one list reused per
        /// signature and adds those with symbolic access. A TopLevelSignature is created only when
        /// the first variable or executable qualifies, so signatures that export nothing get no
        /// entry.
        /// </summary>
        void CreateSignatureTrees(IList<ISignature> compiledSignatures)
        {
            LList<KeyValuePair<IVariable3, ISignature>> allVars = new LList<KeyValuePair<IVariable3, ISignature>>();
            // Cast throws InvalidCastException if a compiled signature is not an ISignature6.
            foreach (ISignature6 signature in compiledSignatures.Cast<ISignature6>())
            {
                TopLevelSignature topLevelSignature = null;
                var isFunctionBlockLike = false;
                bool isCallable;
                if (Instance.IsValidTopLevelSignature(signature, out isFunctionBlockLike, out isCallable))
                {
                    allVars.Clear();
                    // allVars is cleared just above, so it holds only this signature's variables,
                    // each paired with the signature that contains it.
                    SymbolConfigObject.GetAllVariables(allVars, signature, GetBaseSignature);

                    foreach (var allVarPair in allVars)
                    {
                        var v = allVarPair.Key;
                        var containedSig = allVarPair.Value;
                        SymbolAccess symbolicAccess;
                        if (IsTopLevelVariableWithSymbolicAccess(signature, containedSig, v, out symbolicAccess))
                        {
                            if (topLevelSignature == null)
                            {
                                topLevelSignature = new TopLevelSignature(this, signature);
                                ExportedTopLevelSignatures.Add(topLevelSignature);
                            }
                            topLevelSignature.AddVariable((IVariable4)v, symbolicAccess);
                        }
                    }
                    if (isFunctionBlockLike && IncludeExecutables)
                    {
                        // The matcher for the "()" member selects configured executables; it can
                        // be null when nothing is configured for this signature.
                        var subSigMatcher = ConfiguredSignatures.GetMemberMatcher(signature, "()");
                        // With IncludeUnconfiguredExecutables true the short-circuit below never
                        // calls the matcher, so a null matcher is not invoked.
                        if (subSigMatcher != null || IncludeUnconfiguredExecutables)
                        {
                            // "__Main" stands for the body itself and is passed as the member
                            // name.
                            if (IncludeUnconfiguredExecutables || subSigMatcher("__Main"))
                            {
                                if (topLevelSignature == null)
                                {
                                    topLevelSignature = new TopLevelSignature(this, signature);
                                    ExportedTopLevelSignatures.Add(topLevelSignature);
                                }
                                topLevelSignature.AddExecutableMember(signature, "__Main");
                            }

                            // Only programs export their methods here; the sub-signatures are
                            // filtered through IsCallableMethod and then through the same matcher
                            // rule as the body.
                            if (signature.POUType == Operator.Program)
                            {
                                ISignature[] subrangeSignatures = signature.SubSignatures;

                                if (subrangeSignatures != null && subrangeSignatures.Length > 0)
                                {
                                    foreach (var subsig in subrangeSignatures.Where(IsCallableMethod))
                                    {
                                        if (IncludeUnconfiguredExecutables || subSigMatcher(subsig.Name))
                                        {
                                            if (topLevelSignature == null)
                                            {
                                                topLevelSignature = new TopLevelSignature(this, signature);
                                                ExportedTopLevelSignatures.Add(topLevelSignature);
                                            }
                                            topLevelSignature.AddExecutableMember(subsig, subsig.OrgName);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Runs once all top-level signatures and types exist, because it checks every exported
            // member's type.
            FilterPotentiallyIngoreableParameterTypes();
        }

        /// <summary>
        /// A sub-signature counts as callable only if it is an executable object, not extended, not
        /// hidden for the listed GUI flags, not excluded from communication, and not named FB_INIT,
        /// FB_EXIT or FB_REINIT (an exact, case-sensitive comparison).
        /// </summary>
        internal bool IsCallableMethod(ISignature subsig)
        {
            if (subsig.POUType != Operator.ExecutableObject) return false;
            if (subsig.GetFlag(SignatureFlag.Extended)) return false;
            if (((ILanguageModelManager21)APEnvironment.LanguageModelMgr).IsHiddenSignature(subsig, GUIHidingFlags.ReadOnly | GUIHidingFlags.InstanceList | GUIHidingFlags.Implicit | GUIHidingFlags.IntegratedConfig)) return false;
            if (subsig.GetFlag(SignatureFlag.ExcludeComm)) return false;  // private
            if (subsig.Name == "FB_INIT" || subsig.Name == "FB_EXIT" || subsig.Name == "FB_REINIT") return false;

            return true;
        }

        /// <summary>
        /// Removes from the candidate set every type that some exported type member or top-level
        /// variable uses; what is left is removed from ExportedBasicTypes by CompilerType and from
        /// AllExportedTypes. Both removals are needed to keep the count assertion true.
        /// </summary>
        private void FilterPotentiallyIngoreableParameterTypes()
        {
            if (PotentiallyIngorableDereferencedParameterTypes.Count > 0)
            {
                foreach (ExportedTypesSignature exportedType in AllExportedTypes)
                {
                    foreach (AbstractExportedTypeMember member in exportedType.ExportedMembers)
                    {
                        PotentiallyIngorableDereferencedParameterTypes.Remove(member.ExportedTypesSignature);
                    }
                }

                foreach (AbstractTopLevelSignature toplevelSig in ExportedTopLevelSignatures)
                {
                    foreach (AbstractExportedVariable member in toplevelSig.ExportedMembers)
                    {
                        PotentiallyIngorableDereferencedParameterTypes.Remove(member.ExportedTypesSignature);
                    }
                }

                foreach (ExportedCompiledTypeSignature exportedPointerType in PotentiallyIngorableDereferencedParameterTypes.Cast<ExportedCompiledTypeSignature>())
                {
                    ExportedBasicTypes.Remove(exportedPointerType.CompilerType);
                }

                AllExportedTypes.RemoveAll(PotentiallyIngorableDereferencedParameterTypes.Contains);
                Trace.Assert(AllExportedTypesCount == AllExportedTypes.Count);
            }
        }

        /// <summary>
        /// SymbolAccess.Executable serves as the "no result" value from both the compiler check and
        /// the editor lookup. Editor and compiler results are combined by bitwise AND when both
        /// exist; otherwise the one present is used, and None if neither is. The result is then
        /// ANDed with saGen.
        /// </summary>
        private bool IsTopLevelVariableWithSymbolicAccess(ISignature currentSignature, ISignature originatingSignature, IVariable variable, out SymbolAccess effectiveSa)
        {
            SymbolAccess saCompiler;
            SymbolAccess saEditor;

            SymbolAccess saGen = SymbolConfigObject.CheckVariableWithSymbolicAccessByAttributes(GetSignature, GetBaseSignature, currentSignature, originatingSignature, variable,
                ConfiguredSignatures, out saCompiler, this, SimulationModeInputsAreWriteable, IncludeExecutables);
            bool hasEditorConfig = IsVariableWithSymbolicAccessByEditor(currentSignature, variable, ConfiguredSignatures, out saEditor);

            if (hasEditorConfig && (saCompiler != SymbolAccess.Executable))
            {
                effectiveSa = (SymbolAccess)((int)saEditor & (int)saCompiler);
            }
            else if (hasEditorConfig)
            {
                effectiveSa = (SymbolAccess)saEditor;
            }
            else if (saCompiler != SymbolAccess.Executable)
            {
                effectiveSa = (SymbolAccess)saCompiler;
            }
            else
            {
                effectiveSa = SymbolAccess.None;
            }

            effectiveSa = (SymbolAccess)((int)effectiveSa & (int)saGen);

            // Unless simulation inputs are writeable, a writable variable mapped to an input
            // address is masked with ReadOnly, keeping only the bits it shares with ReadOnly.
            if (effectiveSa == SymbolAccess.ReadWrite || effectiveSa == SymbolAccess.WriteOnly)
            {
                if (!SimulationModeInputsAreWriteable)
                {
                    IDirectVariable addr = variable.Address;
                    if (addr != null && addr.Location == DirectVariableLocation.Input)
                    {
                        effectiveSa = (SymbolAccess)((int)effectiveSa & ((int)SymbolAccess.ReadOnly));
                    }
                }
            }

            // Visible means any access bit survived the masking.
            bool isVisible = (effectiveSa != SymbolAccess.None);
            return isVisible;
        }

        /// <summary>
        /// Returns false with saEditor set to Executable when the signature or the variable is not
        /// in the table; only a found variable node supplies its configured access.
        /// </summary>
        static bool IsVariableWithSymbolicAccessByEditor(ISignature signature, IVariable variable, SymbolConfigSignatureTable allSigns, out SymbolAccess saEditor)
        {
            Debug.Assert(allSigns != null);
            ISymbolConfigSignature signatureNode = allSigns.FindSymbolSignature(signature);

            if (signatureNode == null)
            {
                saEditor = SymbolAccess.Executable;
                return false;
            }

            ISymbolConfigVariable variableNode = allSigns.FindSymbolVariable(signatureNode, variable);
            if (variableNode == null)
            {
                saEditor = SymbolAccess.Executable;
                return false;
            }

            saEditor = variableNode.Access;
            return true;
        }

        /// <summary>
        /// Existing entries are returned from the struct-like or union dictionary. New types are
        /// registered before EnsureMembersAndSubTypes runs, so if member creation comes back to
        /// this signature the lookup returns the registered entry. A public union becomes a union
        /// type; a structure, a function block, or a union with the Method flag becomes
        /// struct-like; anything else is reported and throws.
        /// </summary>
        public AbstractExportedUserDefTypeSignature EnsureTypesPresent(ISignature6 signature)
        {
            ExportedUserDefTypeSignature exportedUserDefTypeSignature;
            if (ExportedStructLikeUserDefTypes.TryGetValue(signature, out exportedUserDefTypeSignature))
            {
                return exportedUserDefTypeSignature;
            }
            ExportedUnionTypeSignature exportedUnionTypeSignature;
            if (ExportedUnionUserDefTypes.TryGetValue(signature, out exportedUnionTypeSignature))
            {
                return exportedUnionTypeSignature;
            }

            if (signature.POUType == Operator.Union && signature.GetFlag(SignatureFlag.Public))
            {
                exportedUnionTypeSignature = new ExportedUnionTypeSignature(this, signature);
                ExportedUnionUserDefTypes.Add(signature, exportedUnionTypeSignature);
                AllExportedTypes.Add(exportedUnionTypeSignature);
                exportedUnionTypeSignature.EnsureMembersAndSubTypes();
                return exportedUnionTypeSignature;
            }

            if (signature.POUType == Operator.Structure ||
                signature.POUType == Operator.FunctionBlock ||
                (signature.POUType == Operator.Union && signature.GetFlag(SignatureFlag.Method)))
            {
                exportedUserDefTypeSignature = new ExportedUserDefTypeSignature(this, signature);
                ExportedStructLikeUserDefTypes.Add(signature, exportedUserDefTypeSignature);
                AllExportedTypes.Add(exportedUserDefTypeSignature);
                exportedUserDefTypeSignature.EnsureMembersAndSubTypes();
                return exportedUserDefTypeSignature;
            }

            AddMessage("Invalid signature type.", signature, Severity.Error);
            throw new SymbolConfigException("Invalid signature type.", Severity.Error);
        }

        /// <summary>
        /// The unified type, not the original one, is the key for lookup and caching.
        /// </summary>
        internal ExportedTypesSignature EnsureTypesPresent(IType compiledType, ISignature contextSignature)
        {
            var unifiedType = this.Unify(compiledType, contextSignature);
            return this.EnsureUnifiedTypesPresent(unifiedType, contextSignature);
        }

        /// <summary>
        /// Cached types are returned at once. The dictionary entry is added before
        /// EnsureMembersAndSubTypes so a recursive request for the same type finds it, while
        /// AllExportedTypes receives the type only afterwards, so types created during member setup
        /// are appended before it.
        /// </summary>
        protected ExportedTypesSignature EnsureUnifiedTypesPresent(IType compiledType, ISignature contextSignature)
        {
            ExportedCompiledTypeSignature exportedTypeSignature;
            if (ExportedBasicTypes.TryGetValue(compiledType, out exportedTypeSignature))
            {
                return exportedTypeSignature;
            }
            switch (compiledType.Class)
            {
                case TypeClass.UserDef:
                    var userdefType = (IUserdefType)compiledType;
                    var signature = this.GetSignature(userdefType);
                    // InterfaceUnion is tested before Alias and Enumerated, so a signature with
                    // several flags takes the first matching branch.
                    if (signature.GetFlag(SignatureFlag.InterfaceUnion))
                    {
                        exportedTypeSignature = new ExportedInterfaceUnionSignature(this, compiledType, contextSignature);
                    }
                    else if (signature.GetFlag(SignatureFlag.Alias))
                    {
                        exportedTypeSignature = new ExportedAliasTypeSignature(this, compiledType, signature, contextSignature);
                    }
                    else if (signature.GetFlag(SignatureFlag.Enumerated))
                    {
                        exportedTypeSignature = new ExportedEnumSignature(this, compiledType, signature, contextSignature);
                    }
                    else
                    {
                        // SignatureFlag.Struct
                        return EnsureTypesPresent(signature);
                    }
                    break;
                case TypeClass.Pointer:
                    exportedTypeSignature = new ExportedPointerSignature(this, compiledType, contextSignature);
                    break;
                case TypeClass.Reference:
                    exportedTypeSignature = new ExportedReferenceSignature(this, compiledType, contextSignature);
                    break;
                // Enums come here as TypeClass.Enum or through the UserDef branch with the
                // Enumerated flag; both create an ExportedEnumSignature.
                case TypeClass.Enum:
                    var enumType = (IEnumType2)compiledType;
                    var enumSignature = this.GetSignature(enumType);
                    exportedTypeSignature = new ExportedEnumSignature(this, compiledType, enumSignature, contextSignature);
                    break;
                case TypeClass.Subrange:
                    exportedTypeSignature = new ExportedSubrangeSignature(this, compiledType, contextSignature);
                    break;
                case TypeClass.Array:
                    exportedTypeSignature = new ExportedArraySignature(this, compiledType, contextSignature);
                    break;
                case TypeClass.SubBitField:
                    // Sub-bit-field types are rejected here through Fatal.
                    throw Fatal("Bit type at the wrong position!");
                case TypeClass.Byte:
                case TypeClass.Int:
                case TypeClass.Word:
                case TypeClass.Dword:
                case TypeClass.Lword:
                case TypeClass.Sint:
                case TypeClass.Dint:
                case TypeClass.Lint:
                case TypeClass.Usint:
                case TypeClass.Uint:
                case TypeClass.Udint:
                case TypeClass.Ulint:
                case TypeClass.Real:
                case TypeClass.Lreal:
                case TypeClass.String:
                case TypeClass.Wstring:
                case TypeClass.Time:
                case TypeClass.DT:
                case TypeClass.Tod:
                case TypeClass.Date:
                case TypeClass.Bool:
                case TypeClass.Ltime:
                case TypeClass.Wchar:
                case TypeClass.BiString:
                case TypeClass.BiWstring:
                case TypeClass.Char:
                    // All listed elementary classes share ExportedSimpleSignature.
                    exportedTypeSignature = new ExportedSimpleSignature(this, compiledType, contextSignature);
                    break;
                case TypeClass.ParamsList:
                case TypeClass.NamespaceRef:
                case TypeClass.OutOfRange:
                case TypeClass.MixedReal:
                case TypeClass.Th32:
                case TypeClass.Pouinstance:
                case TypeClass.Pou:
                case TypeClass.Void:
                case TypeClass.Error:
                case TypeClass.CString:
                    // The classes listed above raise InvalidOperationException; any class not
                    // named in the switch raises ArgumentOutOfRangeException.
                    throw new InvalidOperationException("Invalid TypeClass: " + compiledType.Class);
                default:
                    throw new ArgumentOutOfRangeException("Unknown TypeClass: " + compiledType.Class);
            }

            ExportedBasicTypes.Add(compiledType, exportedTypeSignature);
            exportedTypeSignature.EnsureMembersAndSubTypes();
            AllExportedTypes.Add(exportedTypeSignature);
            return exportedTypeSignature;
        }

        /// <summary>
        /// Finds or creates the StaticVariableSignature keyed by the user-defined type's signature,
        /// adds the variable to it, and redirects the type member to the new static variable. The
        /// cast requires any existing entry under that signature to be a StaticVariableSignature.
        /// </summary>
        public void AddStaticVariable(
            AbstractExportedUserDefTypeSignature exportedUserDefTypeSignature,
            ExportedTypeMember newVar,
            IVariable4 variable,
            SymbolAccess effectiveAccess
            )
        {
            AbstractTopLevelSignature topLevelSignature;

            if (!ExportedTopLevelSignatures.TryGetValue(exportedUserDefTypeSignature.Signature, out topLevelSignature))
            {
                topLevelSignature = new StaticVariableSignature(this, exportedUserDefTypeSignature.Signature);
                ExportedTopLevelSignatures.Add(topLevelSignature);
            }

            ExportedStaticVariable newStaticVar = ((StaticVariableSignature)topLevelSignature).AddVariable(variable, effectiveAccess);
            newVar.RedirectToStaticVar = newStaticVar;
        }

        /// <summary>
        /// Programs and functions return the executables of their top-level entry; if none was
        /// created, control falls through and, since they are not function blocks,
        /// NO_EXECUTABLE_SIGS is returned. Function blocks are made present as types first. The
        /// Select is lazy and runs when the caller enumerates.
        /// </summary>
        internal IEnumerable<ExportedExecutableSignature> CreateCallablesFor(ISignature6 compilerSignature)
        {
            if (compilerSignature.POUType == Operator.Program || compilerSignature.POUType == Operator.Function)
            {
                AbstractTopLevelSignature topLevel;
                if (ExportedTopLevelSignatures.TryGetValue(compilerSignature, out topLevel))
                {
                    return topLevel.ExportedExecutables.Select(var => var.ExportedTypesSignature).Cast<ExportedExecutableSignature>();
                }
            }

            if (compilerSignature.POUType == Operator.FunctionBlock)
            {
                var userDefinedType = this.EnsureTypesPresent(compilerSignature);
                return userDefinedType.ExportedExecutables.Select(var => var.ExportedTypesSignature).Cast<ExportedExecutableSignature>();

            }
            return ExportElement.NO_EXECUTABLE_SIGS;
        }

        /// <summary>
        /// A bit data location wins and gives its BitNr; otherwise a bit-sized direct address gives
        /// its last component modulo 8, e.g. a last component of 13 gives 5. All other variables
        /// give null.
        /// </summary>
        public virtual byte? GetBitOffset(IVariable4 variable, ISignature contextSignature)
        {
            if (variable.DataLocation != null && variable.DataLocation.IsBitLocation)
            {
                return variable.DataLocation.BitNr;
            }

            if (variable.Address != null && variable.Address.Size == DirectVariableSize.Bit)
            {
                return (byte)(variable.Address.Components[variable.Address.Components.Length - 1] % 8);
            }

            return null;
        }
    }
}
