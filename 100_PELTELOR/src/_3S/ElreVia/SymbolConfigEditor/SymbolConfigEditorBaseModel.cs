/*
 * Presents symbol-configuration signatures as a tree table and tracks whether the compiler's
 * language model is still current. The column metadata comes from fixed parallel arrays. The node
 * tree under one root node is rebuilt from signatures that a subclass supplies. The constructor
 * subscribes to language-model signature, library-deletion and after-compile events and to the
 * application idle event, and Dispose detaches them. Signature and library events only set a
 * pending flag, and the idle handler then runs the up-to-date check once for a whole burst of
 * changes. Reloads and visibility changes run between BeginUpdate and EndUpdate on the view, and
 * the two error texts are merged and raised as one message only when the merged text changes.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.Utilities;

#endregion

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
    /// <summary>
    /// Base model for the symbol tree: subclasses decide where signatures come from through
    /// GetSignatures, and this class rebuilds the nodes, keeps the up-to-date state and answers the
    /// tree-table column queries.
    /// </summary>
    abstract class SymbolConfigEditorBaseModel : ITreeTableModel, IDisposable
    {
        /// <summary>
        /// HEADINGS, EDITABLE, RENDERERS and EDITORS are parallel arrays indexed by column, seven
        /// entries each; ColumnCount is taken from HEADINGS only, so adding or moving a column
        /// means changing all four arrays the same way.
        /// </summary>
        private static readonly string[] HEADINGS = new string[] {
                Strings.Column_Symbol,
                Strings.Column_AccessRights,
                Strings.Column_MaxAccess,
                Strings.Column_ByAttribute,
                Strings.Column_Type,
                Strings.Column_Members,
                Strings.Column_Comment };

        /// <summary>
        /// Only column 1 (access rights) and column 5 (members) can be edited in place.
        /// </summary>
        private static readonly bool[] EDITABLE = new bool[] {
                false, true, false, false, false, true, false };

        /// <summary>
        /// Columns 1 to 3 share the access-right renderer, and column 5 uses the type-info button
        /// renderer that TypeInfoColumnIndex searches for.
        /// </summary>
        private static readonly ITreeTableViewRenderer[] RENDERERS = new ITreeTableViewRenderer[] {
                ColoredSymbolConfigRenderer.Singleton,
                AccessRightTreeTableViewRenderer.Singleton,
                AccessRightTreeTableViewRenderer.Singleton,
                AccessRightTreeTableViewRenderer.Singleton,
                LabelTreeTableViewRenderer      .NormalString,
                SymbolConfigTypeInfoButtonRenderer.Singleton,
                LabelTreeTableViewRenderer      .NormalString };

        private static readonly ITreeTableViewEditor[] EDITORS = new ITreeTableViewEditor[] {
                IconTextBoxTreeTableViewEditor .TextBox,
                AccessRightTreeTableViewEditor .Singleton,
                AccessRightTreeTableViewEditor .Singleton,
                AccessRightTreeTableViewEditor .Singleton,
                TextBoxTreeTableViewEditor.TextBox,
                TextBoxTreeTableViewEditor.TextBox,
                TextBoxTreeTableViewEditor.TextBox };

        /// <summary>
        /// Found by searching RENDERERS, which gives 5 with the current array; static fields
        /// initialize in textual order, so this line must stay below RENDERERS or ToList would run
        /// on null.
        /// </summary>
        internal static readonly int TypeInfoColumnIndex = RENDERERS.ToList().IndexOf(SymbolConfigTypeInfoButtonRenderer.Singleton);

        internal readonly SymbolConfigEditor SymbolConfigEditor;

        private readonly TreeTableView _treeTableView;
        /// <summary>
        /// Nullable flag that starts as false; LanguageModelUpToDate reports true only when it
        /// holds true, and because it starts as false, a first assignment of false raises no event.
        /// </summary>
        private bool? _upToDate = false;
        private string _stCompileContextUpToDateErrorMessage = "";
        private string _stCompileContextParsingErrorMessage = "";
        /// <summary>
        /// Last merged message that was raised, kept so CompileContextErrorMessageChanged fires
        /// only when the merged text really differs.
        /// </summary>
        private string _stCompileContextCachedCombinedErrorMessage = "";
        /// <summary>
        /// Set by a subclass while it fetches compiler signatures, so the AfterCompile event caused
        /// by that fetch does not start a nested reload.
        /// </summary>
        protected bool _bDuringForcedCompile;
        private NsHelperCacheManager.NsHelperCacheInstance _nsHelperCache;
        /// <summary>
        /// Set by event handlers and cleared by the idle handler, so many signature events lead to
        /// one up-to-date check.
        /// </summary>
        private bool _languageModelUpToDateCheckNeeded;

        /// <summary>
        /// Fetched again from the editor on every access and may be null, which TryReload and
        /// langmgr_AfterCompile test for.
        /// </summary>
        internal IMetaObject MetaObject
        {
            get
            {
                return this.SymbolConfigEditor.GetObjectToRead();
            }
        }

        /// <summary>
        /// Reads through MetaObject, so it needs a non-null meta object whose Object implements
        /// ISymbolConfigObject.
        /// </summary>
        internal ISymbolConfigObject Symbols
        {
            get
            {
                return (ISymbolConfigObject)MetaObject.Object;
            }
        }

        internal readonly IUndoManager UndoManager;
        private readonly SymbolConfigRootTreeTableNode _root;

        internal bool ShowUnusedFromLibs { get; private set; }
        internal bool ShowUnusedFromProject { get; private set; }
        internal bool ShowAttributeExported { get; private set; }

        /// <summary>
        /// These sets compare nodes by reference through IdentityComparer, so two equal-looking
        /// nodes are still separate entries; TryReload clears the first two at the start of each
        /// pass.
        /// </summary>
        internal readonly HashSet<SymbolConfigPouTreeTableNode> NodesWithChangedLibraryPath = new HashSet<SymbolConfigPouTreeTableNode>(IdentityComparer<SymbolConfigPouTreeTableNode>.Instance);
        internal readonly HashSet<SymbolConfigPouTreeTableNode> NodesNotPresentInCompileContext = new HashSet<SymbolConfigPouTreeTableNode>(IdentityComparer<SymbolConfigPouTreeTableNode>.Instance);
        internal readonly HashSet<SymbolConfigVariableTreeTableNode> NodesWithUnusedIOs = new HashSet<SymbolConfigVariableTreeTableNode>(IdentityComparer<SymbolConfigVariableTreeTableNode>.Instance);
        internal readonly HashSet<SymbolConfigVariableTreeTableNode> NodesWithUnusedNormalVariables = new HashSet<SymbolConfigVariableTreeTableNode>(IdentityComparer<SymbolConfigVariableTreeTableNode>.Instance);


        /// <summary>
        /// Holds the last non-null compile context returned by GetSignatures; a fetch that yields
        /// null keeps the previous one.
        /// </summary>
        internal ICompileContext17 LastSeenCompileContext;

        internal event Action<bool> UpToDateChanged;
        internal event Action<string> CompileContextErrorMessageChanged;

        /// <summary>
        /// The language-model manager and Application.Idle keep references to this model through
        /// these handlers until Dispose removes them.
        /// </summary>
        protected SymbolConfigEditorBaseModel(SymbolConfigEditor symbolConfigEditor, TreeTableView treeTableView, IUndoManager undoManager)
        {
            SymbolConfigEditor = symbolConfigEditor;
            _treeTableView = treeTableView;
            _root = new SymbolConfigRootTreeTableNode(this);
            UndoManager = undoManager;
            APEnvironment.LanguageModelMgr.SignatureChanged += OnSignatureChanged;
            APEnvironment.LanguageModelMgr.SignatureDeleted += OnSignatureChanged;
            APEnvironment.LanguageModelMgr.SignatureInserted += OnSignatureChanged;
            APEnvironment.LanguageModelMgr.LibraryContextDeleted += OnLibraryContextDeleted;
            APEnvironment.LanguageModelMgr.AfterCompile += langmgr_AfterCompile;
            Application.Idle += CheckLanguageModelUpToDateWhileIdle;
        }

        public void Dispose()
        {
            if (UndoManager == null)
                return;
            APEnvironment.LanguageModelMgr.SignatureChanged -= OnSignatureChanged;
            APEnvironment.LanguageModelMgr.SignatureDeleted -= OnSignatureChanged;
            APEnvironment.LanguageModelMgr.SignatureInserted -= OnSignatureChanged;
            APEnvironment.LanguageModelMgr.LibraryContextDeleted -= OnLibraryContextDeleted;
            APEnvironment.LanguageModelMgr.AfterCompile -= langmgr_AfterCompile;
            Application.Idle -= CheckLanguageModelUpToDateWhileIdle;
        }

        /// <summary>
        /// Reacts only to compiles of this object's parent application and ignores compiles that a
        /// subclass triggered itself during GetSignatures.
        /// </summary>
        private void langmgr_AfterCompile(object sender, CompileEventArgs e)
        {
            if (_bDuringForcedCompile)
                return;
            if (MetaObject == null || e.ApplicationGuid != MetaObject.ParentObjectGuid)
                return;
            using (TreeTableUpdate()) {
                TryReload(SignatureType.FromCompiler, false);
            }
        }

        /// <summary>
        /// Rebuilds the tree from one signature source; any exception is caught, marks the model
        /// out of date and is reported to the message service.
        /// </summary>
        private void TryReload(SignatureType sigType, bool bForceCompile = false)
        {
            // Old error texts and the two per-pass node sets are reset first so nothing from an
            // earlier pass survives a failed or empty reload.
            CompileContextUpToDateErrorMessage = "";
            CompileContextParsingErrorMessage = "";
            NodesNotPresentInCompileContext.Clear();
            NodesWithChangedLibraryPath.Clear();

            using (TreeTableUpdate()) {
                try {
                    ((ISymbolConfigObject13)Symbols).GetOpcUaTargetSettings(out this.SymbolConfigOpcUaTargetSetting, out this.SymbolConfigOpcUaCallTargetSetting, null);

                    if (MetaObject == null) {
                        LanguageModelUpToDate = false;
                        return;
                    }
                    ICompileContext17 comCon;
                    IEnumerable<ISymbolConfigSignature> sigs = GetSignatures(sigType, bForceCompile, out comCon);
                    // Keeps the earlier context when the subclass returns null for this call.
                    LastSeenCompileContext = comCon ?? LastSeenCompileContext;
                    // With no signatures, only a compiler pass marks the model out of date; an
                    // empty object pass leaves both the tree and the flag as they were.
                    if (sigs == null || !sigs.Any()) {
                        if (sigType == SignatureType.FromCompiler)
                            LanguageModelUpToDate = false;
                        return;
                    }
                    // The library table is built before the refresh because
                    // RefreshSignaturesHierarchically resolves library ids through it.
                    var libResTable = CreateLibResolutionTable(sigs);
                    // Prepare, refresh, finish and then recompute visibility, in this order, so
                    // visibility sees the finished tree.
                    _root.PrepareForUpdate(sigType);
                    _root.RefreshSignaturesHierarchically(sigType, sigs, libResTable);
                    _root.AfterUpdateSignature();
                    _root.UpdateVisibility();
                    // Only a compiler pass re-checks whether the language model is current.
                    if (sigType == SignatureType.FromCompiler)
                        CheckLanguageModelUpToDate();
                }
                catch (Exception e) {
                    LanguageModelUpToDate = false;
                    APEnvironment.MessageService.Error(e.Message, "SymbolConfigEditorExceptionDuringUpdate", e);
                }
            }
        }

        internal SymbolConfigOpcUaTargetSetting SymbolConfigOpcUaTargetSetting;
        internal SymbolConfigOpcUaTargetSetting SymbolConfigOpcUaCallTargetSetting;

        /// <summary>
        /// Returns the signatures for the given source; the result may be null or empty, and comCon
        /// may stay null when no compile context is available.
        /// </summary>
        protected internal abstract IEnumerable<ISymbolConfigSignature> GetSignatures(SignatureType sigType, bool bForceCompile, out ICompileContext17 comCon);


        /// <summary>
        /// Walks the compile-context interfaces in steps: no context or one without
        /// ICompileContext10 means out of date, and in the second case a message names the actual
        /// and the expected type.
        /// </summary>
        protected virtual void CheckLanguageModelUpToDate()
        {
            ICompileContext comCon = APEnvironment.LanguageModelMgr.GetCompileContext(MetaObject.ParentObjectGuid);
            ICompileContext10 comCon10 = comCon as ICompileContext10;
            CompileContextUpToDateErrorMessage = "";
            if (comCon == null) {
                LanguageModelUpToDate = false;
            }
            else if (comCon10 == null) {
                LanguageModelUpToDate = false;
                CompileContextUpToDateErrorMessage = String.Format(Strings.CompileContextOutdatedMessage, comCon.GetType().AssemblyQualifiedName, typeof(ICompileContext10).FullName);
            }
            else {
                bool bLastCompileSuccessful;
                LanguageModelUpToDate = comCon10.IsUpToDate(out bLastCompileSuccessful);
                // When the context reports a change, some change lists are still counted as
                // current because of what they contain.
                if (!LanguageModelUpToDate) {
                    ICompileContext12 comCon12 = comCon10 as ICompileContext12;
                    if (comCon12 != null) {
                        var changedObjects = comCon12.FindChangedObjects();
                        // A list with exactly one entry that starts with the change-detection
                        // prefix is treated as up to date.
                        if (changedObjects != null && changedObjects.Count == 1 && changedObjects[0] != null && changedObjects[0].StartsWith("__SymbolConfigChangeDetection:", StringComparison.Ordinal)) {
                            LanguageModelUpToDate = true;
                        }
                        // A list with exactly two entries, both starting with the meta object's
                        // name and the first containing the AR534 marker, is also treated as up to
                        // date.
                        if (changedObjects != null && changedObjects.Count == 2 && changedObjects[0] != null && changedObjects[0].StartsWith(MetaObject.Name, StringComparison.Ordinal) && changedObjects[0].Contains("__AR534GSDT") && changedObjects[1] != null && changedObjects[1].StartsWith(MetaObject.Name, StringComparison.Ordinal)) {
                            // special check for AR534 GSD Config
                            LanguageModelUpToDate = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one entry per distinct non-null LibraryId with its namespace (an empty array
        /// instead of null) and project handle; ctx is shared across the loop so pre-compile
        /// contexts are loaded at most once per table.
        /// </summary>
        private LDictionary<string, LibrarySymbolInfo> CreateLibResolutionTable(IEnumerable<ISymbolConfigSignature> signs)
        {
            var ctx = false;
            var res = new LDictionary<string, LibrarySymbolInfo>();
            foreach (var sign in signs) {
                if (sign.LibraryId != null && !res.ContainsKey(sign.LibraryId)) {
                    var ns = GetNameSpace(sign);
                    if (ns == null)
                        ns = new string[] {};
                    var proj = GetProjectForLibrary(sign, ref ctx);
                    res.Add(sign.LibraryId, new LibrarySymbolInfo(ns, proj));
                }
            }
            return res;
        }

        /// <summary>
        /// Compares the library id with each open project's id; on a miss it loads the pre-compile
        /// contexts once and searches again, and a second miss returns -1.
        /// </summary>
        private static int GetProjectForLibrary(ISymbolConfigSignature sign, ref bool bContextWereLoaded)
        {
            foreach (var proj in APEnvironment.Engine.Projects.Projects) {
                if (Common.CommonStringComparer.Compare(proj.Id, sign.LibraryId) == 0)
                    return proj.Handle;
            }
            if (bContextWereLoaded)
                return -1;
            Common.EnsurePreCompileContextsArePresent();
            bContextWereLoaded = true;
            return GetProjectForLibrary(sign, ref bContextWereLoaded);
        }

        /// <summary>
        /// True only when the stored value is true; the setter raises UpToDateChanged only when the
        /// value actually changes.
        /// </summary>
        public bool LanguageModelUpToDate
        {
            get
            {
                return _upToDate == true;
            }
            protected set
            {
                if (_upToDate != value) {
                    _upToDate = value;
                    if (UpToDateChanged != null)
                        UpToDateChanged(value);
                }
            }
        }

        public string CompileContextUpToDateErrorMessage
        {
            get
            {
                return _stCompileContextUpToDateErrorMessage;
            }
            protected set
            {
                // Null is stored as "", so setting null when the message is already empty raises
                // nothing.
                if (_stCompileContextUpToDateErrorMessage != (value ?? "")) {
                    _stCompileContextUpToDateErrorMessage = value ?? "";
                    RaiseCompileContextErrorMessageChanged();
                }
            }
        }

        public string CompileContextParsingErrorMessage
        {
            get
            {
                return _stCompileContextParsingErrorMessage;
            }
            set
            {
                if (_stCompileContextParsingErrorMessage != (value ?? "")) {
                    _stCompileContextParsingErrorMessage = value ?? "";
                    RaiseCompileContextErrorMessageChanged();
                }
            }
        }

        /// <summary>
        /// Merges the two texts: if only one is non-empty it is used alone, and if the up-to-date
        /// text is "A" and the parsing text is "B" the result is "A", a newline, then "B".
        /// </summary>
        private void RaiseCompileContextErrorMessageChanged()
        {
            // Without subscribers nothing is merged and the cache is not updated, so the first
            // subscriber is told about the next change only.
            if (CompileContextErrorMessageChanged != null) {
                string newMessage;
                if (string.IsNullOrEmpty(_stCompileContextParsingErrorMessage)) {
                    newMessage = _stCompileContextUpToDateErrorMessage;
                }
                else if (string.IsNullOrEmpty(_stCompileContextUpToDateErrorMessage)) {
                    newMessage = _stCompileContextParsingErrorMessage;
                }
                else {
                    newMessage = _stCompileContextUpToDateErrorMessage + Environment.NewLine + _stCompileContextParsingErrorMessage;
                }
                if (newMessage != _stCompileContextCachedCombinedErrorMessage) {
                    _stCompileContextCachedCombinedErrorMessage = newMessage;
                    CompileContextErrorMessageChanged(newMessage);
                }
            }
        }

        /// <summary>
        /// Only marks a pending check; the idle handler performs it.
        /// </summary>
        private void OnLibraryContextDeleted(object sender, LibraryContextDeletedEventArgs e)
        {
            _languageModelUpToDateCheckNeeded = true;
        }

        /// <summary>
        /// Acts only while the model counts as up to date and no check is pending; each test that
        /// matches sets the pending flag and stops, and an exception also sets it.
        /// </summary>
        private void OnSignatureChanged(object sender, SignatureChangedEventArgs e)
        {
            if (LanguageModelUpToDate && !_languageModelUpToDateCheckNeeded) {
                try {
                    // special check for signatures from libraries
                    if (e.NewSignature != null && !string.IsNullOrEmpty(e.NewSignature.LibraryPath)) {
                        _languageModelUpToDateCheckNeeded = true;
                        return;
                    }
                    if (e.OldSignature != null && !string.IsNullOrEmpty(e.OldSignature.LibraryPath)) {
                        _languageModelUpToDateCheckNeeded = true;
                        return;
                    }
                    // some more general checks
                    if (e.ApplicationGuid == Guid.Empty) {
                        _languageModelUpToDateCheckNeeded = true;
                        return;
                    }
                    if (e.ApplicationGuid == MetaObject.ObjectGuid || e.ApplicationGuid == MetaObject.ParentObjectGuid) {
                        // Changes to this object's generated signatures (__SYMBOLS,
                        // __SYMBOLS_INITCODE, __SymbolConfigChangeDetection) or to signatures
                        // whose MessageGuid equals the object's guid do not ask for a check.
                        if (e.NewSignature == null || (e.NewSignature.Name != "__SYMBOLS" && e.NewSignature.Name != "__SYMBOLS_INITCODE" && e.NewSignature.Name != "__SymbolConfigChangeDetection" && e.NewSignature.MessageGuid != MetaObject.ObjectGuid)) {
                            _languageModelUpToDateCheckNeeded = true;
                            return;
                        }
                    }
                    // Walks the parent application chain up to Guid.Empty, so a change in any
                    // ancestor application also asks for a check.
                    for (Guid parGuid = APEnvironment.LanguageModelMgr.GetParentApplicationGuid(MetaObject.ParentObjectGuid); parGuid != Guid.Empty; parGuid = APEnvironment.LanguageModelMgr.GetParentApplicationGuid(parGuid)) {
                        if (e.ApplicationGuid == parGuid) {
                            _languageModelUpToDateCheckNeeded = true;
                            return;
                        }
                    }
                }
                catch {
                    _languageModelUpToDateCheckNeeded = true;
                }
            }
        }

        /// <summary>
        /// Runs the pending check only while still up to date; exceptions from the check are
        /// swallowed, and the flag is cleared either way.
        /// </summary>
        private void CheckLanguageModelUpToDateWhileIdle(object sender, EventArgs e)
        {
            if (_languageModelUpToDateCheckNeeded && LanguageModelUpToDate) {
                try {
                    CheckLanguageModelUpToDate();
                }
                catch { }
                _languageModelUpToDateCheckNeeded = false;
            }
        }

        /// <summary>
        /// Does nothing when all three flags are unchanged; otherwise only visibility is recomputed
        /// and no reload is done.
        /// </summary>
        internal void SetShowFlags(bool bShowUnusedFromLibs, bool bShowUnused, bool bShowAttributeExported)
        {
            if (bShowUnusedFromLibs != ShowUnusedFromLibs || bShowUnused != ShowUnusedFromProject || bShowAttributeExported != ShowAttributeExported) {
                ShowUnusedFromLibs = bShowUnusedFromLibs;
                ShowUnusedFromProject = bShowUnused;
                ShowAttributeExported = bShowAttributeExported;
                using (TreeTableUpdate()) {
                    _root.UpdateVisibility();
                }
            }
        }

        /// <summary>
        /// Created lazily on first use; Clear resets its contents through ClearInstance.
        /// </summary>
        internal NsHelperCacheManager.NsHelperCacheInstance NsHelperCache
        {
            get
            {
                if (_nsHelperCache == null)
                    _nsHelperCache = NsHelperCacheManager.GetInstance();
                return _nsHelperCache;
            }
            set { _nsHelperCache = value; }
        }

        internal string[] GetNameSpace(ISymbolConfigSignature sign)
        {
            return NsHelperCache.GetNameSpace(this, sign.LibraryId);
        }

        /// <summary>
        /// Empties the namespace cache and the tree, then raises StructureChanged with a null node
        /// and index -1.
        /// </summary>
        internal void Clear()
        {
            NsHelperCache.ClearInstance();
            _root.Clear();
            RaiseStructureChanged(new TreeTableModelEventArgs(
                null, -1, null));
        }

        private IDisposable TreeTableUpdate()
        {
            return new TreeTableViewUpdater(this._treeTableView);
        }

        /// <summary>
        /// The compiler pass runs first and the object pass second, both inside one outer update
        /// bracket.
        /// </summary>
        internal void Reload()
        {
            using (TreeTableUpdate()) {
                TryReload(SignatureType.FromCompiler, false);
                TryReload(SignatureType.FromObject, false);
            }
        }

        internal void WriteTo(IList<ISymbolConfigSignature> destList, ISymbolConfigObject factory)
        {
            _root.WriteTo(destList, factory);
        }

        #region ITreeTableModel Members

        ITreeTableNode ITreeTableModel.Sentinel
        {
            get { return _root; }
        }

        public int ColumnCount
        {
            get { return HEADINGS.Length; }
        }

        /// <summary>
        /// The index is not checked; a value outside 0 to 6 throws IndexOutOfRangeException from
        /// the array.
        /// </summary>
        public string GetColumnName(int nColumnIndex)
        {
            return HEADINGS[nColumnIndex];
        }

        public HorizontalAlignment GetColumnAlignment(int nColumnIndex)
        {
            return HorizontalAlignment.Left;
        }

        public ITreeTableViewRenderer GetColumnRenderer(int nColumnIndex)
        {
            return RENDERERS[nColumnIndex];
        }

        public ITreeTableViewEditor GetColumnEditor(int nColumnIndex)
        {
            return EDITORS[nColumnIndex];
        }

        public bool IsColumnEditable(int nColumnIndex)
        {
            return EDITABLE[nColumnIndex];
        }

        public void Sort(ITreeTableNode rootNode, bool bRecursive, System.Collections.IComparer comparer)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Handlers for each model event are kept in a WeakMulticastDelegate and invoked with the
        /// sender and the arguments packed into an object array.
        /// </summary>
        private WeakMulticastDelegate _ehChanged;
        public event TreeTableModelEventHandler Changed
        {
            add { _ehChanged = WeakMulticastDelegate.CombineUnique(_ehChanged, value); }
            remove { _ehChanged = WeakMulticastDelegate.Remove(_ehChanged, value); }
        }
        public virtual void RaiseChanged(TreeTableModelEventArgs e)
        {
            if (_ehChanged != null)
                _ehChanged.Invoke(new object[] { this, e });
        }

        private WeakMulticastDelegate _ehInserted;
        public event TreeTableModelEventHandler Inserted
        {
            add { _ehInserted = WeakMulticastDelegate.CombineUnique(_ehInserted, value); }
            remove { _ehInserted = WeakMulticastDelegate.Remove(_ehInserted, value); }
        }
        public virtual void RaiseInserted(TreeTableModelEventArgs e)
        {
            if (_ehInserted != null)
                _ehInserted.Invoke(new object[] { this, e });
        }

        private WeakMulticastDelegate _ehRemoved;
        public event TreeTableModelEventHandler Removed
        {
            add { _ehRemoved = WeakMulticastDelegate.CombineUnique(_ehRemoved, value); }
            remove { _ehRemoved = WeakMulticastDelegate.Remove(_ehRemoved, value); }
        }
        public virtual void RaiseRemoved(TreeTableModelEventArgs e)
        {
            if (_ehRemoved != null)
                _ehRemoved.Invoke(new object[] { this, e });
        }

        private WeakMulticastDelegate _ehStructureChanged;
        public event TreeTableModelEventHandler StructureChanged
        {
            add { _ehStructureChanged = WeakMulticastDelegate.CombineUnique(_ehStructureChanged, value); }
            remove { _ehStructureChanged = WeakMulticastDelegate.Remove(_ehStructureChanged, value); }
        }
        public virtual void RaiseStructureChanged(TreeTableModelEventArgs e)
        {
            if (_ehStructureChanged != null)
                _ehStructureChanged.Invoke(new object[] { this, e });
        }

        private WeakMulticastDelegate _ehColumnsChanged;
        public event EventHandler ColumnsChanged
        {
            add { _ehColumnsChanged = WeakMulticastDelegate.CombineUnique(_ehColumnsChanged, value); }
            remove { _ehColumnsChanged = WeakMulticastDelegate.Remove(_ehColumnsChanged, value); }
        }
        public virtual void RaiseColumnsChanged()
        {
            if (_ehColumnsChanged != null)
                _ehColumnsChanged.Invoke(new object[] { this, EventArgs.Empty });
        }

        #endregion

        /// <summary>
        /// The access-state change is applied at once, and it is put on the undo stack only if it
        /// changed something.
        /// </summary>
        internal void SetCheckStateAction(LList<AbstractSymbolConfigTreeTableNode> nodesToChange, CheckState newCheckState)
        {
            var op = new PerformSetAccessStateOperation(this.SymbolConfigEditor);
            op.PerformAndRecord(newCheckState, nodesToChange);
            if (op.WasEffective)
                UndoManager.AddAction(op);
        }

        /// <summary>
        /// Looks up the raw name first and falls back to the fully qualified name when that finds
        /// nothing.
        /// </summary>
        internal SymbolConfigPouTreeTableNode GetPouNode(string stRawName, string stFullQualifiedName)
        {
            var res = GetPouNodeInternal(stRawName);
            if (res == null)
                res = GetPouNodeInternal(stFullQualifiedName);
            return res;
        }
        /// <summary>
        /// Splits on dots and walks namespace children for all but the last part, then looks the
        /// last part up among POU children: "A.B.Fb" goes through namespaces A and B to POU Fb,
        /// while a name without a dot is looked up among the root's POUs.
        /// </summary>
        private SymbolConfigPouTreeTableNode GetPouNodeInternal(string stCandidate)
        {
            if (string.IsNullOrEmpty(stCandidate))
                return null;
            var idents = stCandidate.Split('.');
            var iLength = idents.Length - 1;
            AbstractSymbolConfigPouContainerTreeTableNode hlp = _root;
            for (var i = 0; i < iLength; i++) {
                SymbolConfigNamespaceTreeTableNode subElement;
                if (!hlp.NameSpaceChildren.TryGetValue(idents[i], out subElement)) {
                    return null;
                }
                hlp = subElement;
            }
            SymbolConfigPouTreeTableNode treeNode;
            if (!hlp.POUChildren.TryGetValue(idents[iLength], out treeNode)) {
                return null;
            }
            return treeNode;
        }

        /// <summary>
        /// Delegates to the editor's type model for the given signature source.
        /// </summary>
        internal virtual ISymbolConfigSignature GetTypeSignature(SignatureType sigType, string stTypeId, string stFullQualifiedBaseType)
        {
            return this.SymbolConfigEditor.TypeModel.GetTypeSignature(sigType, stTypeId, stFullQualifiedBaseType);
        }
    }


    /// <summary>
    /// Puts the view into update mode on construction and ends it on Dispose; a null view makes
    /// both steps no-ops.
    /// </summary>
    internal class TreeTableViewUpdater : IDisposable
    {
        private readonly TreeTableView _treeTableView;

        public TreeTableViewUpdater(TreeTableView _treeTableView)
        {
            this._treeTableView = _treeTableView;
            if (_treeTableView != null) {
                _treeTableView.BeginUpdate();
            }
        }

        public void Dispose()
        {
            if (_treeTableView != null) {
                _treeTableView.EndUpdate();
            }
        }
    }
}
