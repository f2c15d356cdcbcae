/*
 * Supplies the fixed identifier strings (type, interface, function, variable and constant names)
 * under which generated code refers to visualization library symbols.
 * PublishSymbolsLibraryIdentifiers returns the bare names, grouped with two nested objects for
 * input-tag names and version-marker names. NamespacePrefixedLibraryIdentifiers holds a
 * PublishSymbolsLibraryIdentifiers and returns each of its names with a normalized namespace
 * prefix in front, including the names of both nested objects. Neither class keeps state beyond
 * what its constructor sets, so any getter can be called at any time. Equality is by class for the
 * first and by prefix for the second.
 */
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// an implementation of ILibraryIdentifiers that assumes that the
    /// visualization library is compiled with the setting "PublishSymbols = True" (default)
    /// </summary>
    class PublishSymbolsLibraryIdentifiers : ILibraryIdentifiers
    {
        #region InputTags (sub-interface)
        /// <summary>
        /// Holds the input-tag names as constants; the prefixing class wraps this set rather than
        /// repeating the strings.
        /// </summary>
        private class InputTagIdentifiersImpl : ILibraryInputTagIdentifiers
        {
            public string ExecuteApplicationOnClient
            {
                get { return "VISU_ITC_TAG_EXECUTEAPPLICATION_CLIENT"; }
            }
            public string ExecuteApplicationOnPlc
            {
                get { return "VISU_ITC_TAG_EXECUTEAPPLICATION_PLC"; }
            }
            public string SelectRecipeDefinition
            {
                get { return "VISU_ITC_TAG_SELECT_RECIPE_DEFINITION"; }
            }
            public string SelectRecipe
            {
                get { return "VISU_ITC_TAG_SELECT_RECIPE"; }
            }
            public string ReadRecipe
            {
                get { return "VISU_ITC_TAG_READ_RECIPE"; }
            }
            public string WriteRecipe
            {
                get { return "VISU_ITC_TAG_WRITE_RECIPE"; }
            }
            public string LoadRecipe
            {
                get { return "VISU_ITC_TAG_LOAD_RECIPE"; }
            }
            public string SaveRecipe
            {
                get { return "VISU_ITC_TAG_SAVE_RECIPE"; }
            }
            public string CreateRecipe
            {
                get { return "VISU_ITC_TAG_CREATE_RECIPE"; }
            }
            public string DeleteRecipe
            {
                get { return "VISU_ITC_TAG_DELETE_RECIPE"; }
            }
            public string SaveRecipeAs
            {
                get { return "VISU_ITC_TAG_RECIPESAVEAS"; }
            }
            public string LoadRecipeFrom
            {
                get { return "VISU_ITC_TAG_RECIPELOADFROM"; }
            }
            public string Print
            {
                get { return "VISU_ITC_TAG_PRINTCOMMAND"; }
            }
            public string NavigateURL
            {
                get { return "VISU_ITC_TAG_NAVIGATEURL"; }
            }
        }
        #endregion

        #region VisuElemBaseVersions (sub-interface)
        /// <summary>
        /// Holds the version-marker names, one per library version threshold; the prefixed variant
        /// forwards to these and adds its prefix.
        /// </summary>
        private class VersionIdentifiersImpl : ILibraryVersionVariables
        {
            public string VisuElemBase_3_1_2_0
            {
                get { return "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_1_2_0_"; }
            }
            public string VisuElemBase_3_1_3_0
            {
                get { return "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_1_3_0_"; }
            }
            public string VisuElemBase_3_2_0_0
            {
                get { return "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_2_0_0_"; }
            }
            public string VisuElemFct_3_0_2_1
            {
                get { return "_VISUELEMFCT_VERSION_LARGEROREQUAL_3_0_2_1_"; }
            }
            public string VisuElemBase_3_3_0_20
            {
                get { return "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_3_0_20_"; }
            }
            public string VisuElemBase_3_5_4_0
            {
                get { return "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_5_4_0_"; }
            }
            public string VisuElemBase_3_5_6_0
            {
                get { return "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_5_6_0_"; }
            }
            public string VisuElemBase_3_5_8_0
            {
                get { return "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_5_8_0_"; }
            }
        }

        #endregion

        /// <summary>
        /// Both nested objects are created once per instance and handed out unchanged, so callers
        /// of the getters get the same object each time.
        /// </summary>
        private ILibraryInputTagIdentifiers _inputTagIdentifiers = new InputTagIdentifiersImpl();
        private ILibraryVersionVariables _versionIdents = new VersionIdentifiersImpl();

        public ILibraryInputTagIdentifiers InputTagIdentifiers
        {
            get { return _inputTagIdentifiers; }
        }
        public ILibraryVersionVariables VersionIdentifiers
        {
            get { return _versionIdents; }
        }
        /// <summary>
        /// Bare names as published, with no namespace; the prefixed class builds each of its names
        /// from these getters.
        /// </summary>
        public string VisuStructClientData { get { return "VisuStructClientData"; } }
        public string IVisualisationDialog { get { return "IVisualisationDialog"; } }
        public string IDialogManager { get { return "IDialogManager"; } }
        public string IDialogManagerSupportsCallingElement { get { return "IDialogManagerSupportsCallingElement"; } }
        public string IFrameManager { get { return "IFrameManager"; } }
        public string Visu_InternCommandParameters { get { return "Visu_InternCommandParameters"; } }
        public string Visu_FctInvalidateAll { get { return "Visu_FctInvalidateAll"; } }
        public string Visu_FctSetByteFlag { get { return "Visu_FctSetByteFlag"; } }
        public string Visu_InputFlags { get { return "Visu_InputFlags"; } }
        /// <summary>
        /// Unlike most of these names, the returned string differs from the property name, so
        /// callers must use the property rather than assume the names match.
        /// </summary>
        public string InternCommandManagerInst { get { return "g_InternCommandManager"; } }
        public string VisuManagerItf { get { return "g_VisuManager"; } }
        public string Visu_StateFlags { get { return "Visu_StateFlags"; } }
        public string Visu_DialogResult { get { return "Visu_DialogResult"; } }
        /// <summary>
        /// Already a dotted member path; the prefixed variant puts its prefix in front of the whole
        /// path.
        /// </summary>
        public string EditBoxSuccess { get { return "Visu_Constants.EDITBOX_SUCCESS"; } }
        public string Visu_FctSetLrealEditBoxInputMax { get { return "Visu_FctSetLrealEditBoxInputMax"; } }
        public string Visu_FctSetLrealEditBoxInputMin { get { return "Visu_FctSetLrealEditBoxInputMin"; } }
        public string Visu_FctLogoutUser { get { return "Visu_FctLogoutUser"; } }
        public string VisuStructSimpleRectangle { get { return "VisuStructSimpleRectangle"; } }
        public string VisuHandleInputEditboxOrDialog1 { get { return "VisuHandleInputEditboxOrDialog1"; } }
        public string VisuHandleInputEditboxOrDialog2 { get { return "VisuHandleInputEditboxOrDialog2"; } }
        public string VisuHandleInputEditboxOrDialog4 { get { return "VisuHandleInputEditboxOrDialog4"; } }

        /// <summary>
        /// Any other instance of this class counts as equal, since every instance returns the same
        /// strings; objects of other types, including the prefixed class, are never equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            PublishSymbolsLibraryIdentifiers tsIfIdents = obj as PublishSymbolsLibraryIdentifiers;
            if (tsIfIdents == null)
                return false;
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }


    /// <summary>
    /// an implementation of ILibraryIdentifiers that assumes that the
    /// visualization library is compiled with the setting "PublishSymbols = False"
    /// (Note: the name of this class is misleading)
    /// </summary>
    class NamespacePrefixedLibraryIdentifiers : ILibraryIdentifiers
    {
        /// <summary>
        /// creates a TextSystemInterfaceIdentifiers proxy with a prefix
        /// </summary>
        /// <param name="stPrefix">prefix that is added to all system interface identifiers
        /// if stPrefix is not empty and does not end with "." the constructor adds a "." to the prefix</param>
        /// <exception cref="ArgumentNullException"><paramref name="stPrefix"/> is null</exception>
        public NamespacePrefixedLibraryIdentifiers(string stPrefix)
        {
            // A null prefix is rejected; an empty or all-blank prefix is allowed and yields the
            // bare names.
            if (stPrefix == null)
                throw new ArgumentNullException(stPrefix);
            // Surrounding whitespace is dropped before the dot test, so "  VisuElems  " is treated
            // like "VisuElems".
            stPrefix = stPrefix.Trim();
            // Ensures exactly one separator: "VisuElems" becomes "VisuElems.", "VisuElems." stays
            // as it is, and "" stays empty so no lone dot is added.
            if (stPrefix.Length!=0 && !stPrefix.EndsWith("."))
                stPrefix += ".";
            _stPrefix = stPrefix;
            // Keeps the prefix without its trailing dot: "VisuElems." gives "VisuElems", and an
            // empty prefix gives an empty string.
            _stNamespace = stPrefix.Length == 0 ? string.Empty : stPrefix.Substring(0, stPrefix.Length - 1);
            // The _base field initializer has already run before this body, so the nested sets of
            // the wrapped instance are available here and share the same normalized prefix.
            _inputTagIdents = new InputTagIdentifiersImpl(stPrefix, _base.InputTagIdentifiers);
            _versionIdents= new VersionIdentifiersImpl(stPrefix, _base.VersionIdentifiers);
        }

        /// <summary>
        /// Each name is the prefix joined to the bare name, e.g. "VisuElems." +
        /// "VisuStructClientData" gives "VisuElems.VisuStructClientData"; with an empty prefix the
        /// result equals the bare name.
        /// </summary>
        public string VisuStructClientData { get { return _stPrefix + _base.VisuStructClientData; } }
        
        public string IVisualisationDialog { get { return _stPrefix + _base.IVisualisationDialog; } }
        public string IDialogManager { get { return _stPrefix + _base.IDialogManager; } }
        public string IDialogManagerSupportsCallingElement { get { return _stPrefix + _base.IDialogManagerSupportsCallingElement; } }
        public string IFrameManager { get { return _stPrefix + _base.IFrameManager; } }
        public string Visu_InternCommandParameters { get { return _stPrefix + _base.Visu_InternCommandParameters; } }

        public string Visu_FctInvalidateAll { get { return _stPrefix + _base.Visu_FctInvalidateAll; } }
        public string Visu_FctSetByteFlag { get { return _stPrefix + _base.Visu_FctSetByteFlag; } }

        public string Visu_InputFlags { get { return _stPrefix + _base.Visu_InputFlags; } }

        /// <summary>
        /// The prefix goes in front of the variable name the wrapped instance returns, not in front
        /// of this property's own name.
        /// </summary>
        public string InternCommandManagerInst { get { return _stPrefix + _base.InternCommandManagerInst; } }
        public string VisuManagerItf { get { return _stPrefix + _base.VisuManagerItf; } }

        public string Visu_StateFlags { get { return _stPrefix + _base.Visu_StateFlags; } }
        public string Visu_DialogResult { get { return _stPrefix + _base.Visu_DialogResult; } }

        /// <summary>
        /// Returns the prefixing wrapper built in the constructor, so input-tag names carry the
        /// same prefix as the names above.
        /// </summary>
        public ILibraryInputTagIdentifiers InputTagIdentifiers
        {
            get { return _inputTagIdents; }
        }

        public ILibraryVersionVariables VersionIdentifiers
        {
            get { return _versionIdents; }
        }

        public string EditBoxSuccess { get { return _stPrefix + _base.EditBoxSuccess; } }

        public string Visu_FctSetLrealEditBoxInputMax { get { return _stPrefix + _base.Visu_FctSetLrealEditBoxInputMax; } }
        public string Visu_FctSetLrealEditBoxInputMin { get { return _stPrefix + _base.Visu_FctSetLrealEditBoxInputMin; } }
        public string Visu_FctLogoutUser { get { return _stPrefix + _base.Visu_FctLogoutUser; } }
        
        public string VisuStructSimpleRectangle { get { return _stPrefix + _base.VisuStructSimpleRectangle; } }

        public string VisuHandleInputEditboxOrDialog1 { get { return _stPrefix + _base.VisuHandleInputEditboxOrDialog1; } }
        public string VisuHandleInputEditboxOrDialog2 { get { return _stPrefix + _base.VisuHandleInputEditboxOrDialog2; } }
        public string VisuHandleInputEditboxOrDialog4 { get { return _stPrefix + _base.VisuHandleInputEditboxOrDialog4; } }
        
        /// <summary>
        /// Two instances are equal when their normalized prefixes match ignoring case, so
        /// "visuelems" and "VisuElems." compare equal after the constructor has added the dot.
        /// </summary>
        public override bool Equals(object obj)
        {
            NamespacePrefixedLibraryIdentifiers tsIfIdents = obj as NamespacePrefixedLibraryIdentifiers;
            if (tsIfIdents == null)
                return false;
            return string.Compare(_stPrefix, tsIfIdents._stPrefix, StringComparison.OrdinalIgnoreCase)==0;
        }

        /// <summary>
        /// Upper-casing before hashing keeps the hash consistent with the case-insensitive Equals
        /// above.
        /// </summary>
        public override int GetHashCode()
        {
            return _stPrefix.ToUpperInvariant().GetHashCode();
        }


        #region sub-interface InputTags
        /// <summary>
        /// Forwards every input-tag name to the wrapped set and prepends the prefix given at
        /// construction.
        /// </summary>
        private class InputTagIdentifiersImpl : ILibraryInputTagIdentifiers
        {
            private string _stPrefix;
            private ILibraryInputTagIdentifiers _base;
            /// <summary>
            /// The prefix must already be normalized by the outer constructor; this class adds no
            /// dot of its own.
            /// </summary>
            public InputTagIdentifiersImpl(string stPrefix, ILibraryInputTagIdentifiers baseImpl)
            {
                Debug.Assert(stPrefix != null);
                Debug.Assert(baseImpl != null);
                _stPrefix = stPrefix;
                _base = baseImpl;
            }
            public string ExecuteApplicationOnClient
            {
                get { return _stPrefix + _base.ExecuteApplicationOnClient; }
            }
            public string ExecuteApplicationOnPlc
            {
                get { return _stPrefix + _base.ExecuteApplicationOnPlc; }
            }
            public string SelectRecipeDefinition
            {
                get { return _stPrefix + _base.SelectRecipeDefinition; }
            }
            public string SelectRecipe
            {
                get { return _stPrefix + _base.SelectRecipe; }
            }
            public string ReadRecipe
            {
                get { return _stPrefix + _base.ReadRecipe; }
            }
            public string WriteRecipe
            {
                get { return _stPrefix + _base.WriteRecipe; }
            }
            public string LoadRecipe
            {
                get { return _stPrefix + _base.LoadRecipe; }
            }
            public string SaveRecipe
            {
                get { return _stPrefix + _base.SaveRecipe; }
            }
            public string CreateRecipe
            {
                get { return _stPrefix + _base.CreateRecipe; }
            }
            public string DeleteRecipe
            {
                get { return _stPrefix + _base.DeleteRecipe; }
            }
            public string SaveRecipeAs
            {
                get { return _stPrefix + _base.SaveRecipeAs; }
            }
            public string LoadRecipeFrom
            {
                get { return _stPrefix + _base.LoadRecipeFrom; }
            }
            public string Print
            {
                get { return _stPrefix + _base.Print; }
            }
            public string NavigateURL
            {
                get { return _stPrefix + _base.NavigateURL; }
            }
        }
        #endregion

        #region sub-interface VisuElemBaseVersions
        /// <summary>
        /// Same forwarding scheme as the input-tag wrapper, applied to the version-marker names.
        /// </summary>
        private class VersionIdentifiersImpl : ILibraryVersionVariables
        {
            private string _stPrefix;
            private ILibraryVersionVariables _base;
            public VersionIdentifiersImpl(string stPrefix, ILibraryVersionVariables baseImpl)
            {
                Debug.Assert(stPrefix != null);
                Debug.Assert(baseImpl != null);
                _stPrefix = stPrefix;
                _base = baseImpl;
            }
            public string VisuElemBase_3_1_2_0
            {
                get { return _stPrefix + _base.VisuElemBase_3_1_2_0; }
            }
            public string VisuElemBase_3_1_3_0
            {
                get { return _stPrefix + _base.VisuElemBase_3_1_3_0; }
            }
            public string VisuElemBase_3_2_0_0
            {
                get { return _stPrefix + _base.VisuElemBase_3_2_0_0; }
            }
            public string VisuElemFct_3_0_2_1
            {
                get { return _stPrefix + _base.VisuElemFct_3_0_2_1; }
            }
            public string VisuElemBase_3_3_0_20
            {
                get { return _stPrefix + _base.VisuElemBase_3_3_0_20; }
            }
            public string VisuElemBase_3_5_4_0
            {
                get { return _stPrefix + _base.VisuElemBase_3_5_4_0; }
            }
            public string VisuElemBase_3_5_6_0
            {
                get { return _stPrefix + _base.VisuElemBase_3_5_6_0; }
            }
            public string VisuElemBase_3_5_8_0
            {
                get { return _stPrefix + _base.VisuElemBase_3_5_8_0; }
            }
        }
        #endregion

        /// <summary>
        /// The source of every bare name; set by a field initializer, so it exists before the
        /// constructor body runs.
        /// </summary>
        private ILibraryIdentifiers _base = new PublishSymbolsLibraryIdentifiers();
        private ILibraryInputTagIdentifiers _inputTagIdents;
        private ILibraryVersionVariables _versionIdents;
        /// <summary>
        /// Normalized prefix, either empty or ending in a single dot, prepended by every getter.
        /// </summary>
        private string _stPrefix;
        /// <summary>
        /// Prefix without its trailing dot, empty when there is no prefix.
        /// </summary>
        private string _stNamespace;

    }
}
