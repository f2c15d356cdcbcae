namespace PELTELOR.ElreVia.VisualElemRepository
{
    using System;
    using PELTELOR.ElreVia.ProjectInfoObject;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.VisualElem;
    using PELTELOR.ElreVia.VisualStyles;
    using PELTELOR.ElreVia.ProjectArchive;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.VisualObject;
    using PELTELOR.ElreVia.VisualPaintCommands;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.ObjectManagerUtilities;
    using PELTELOR.ElreVia.VisualElemRepository.Profiles;

    /// <summary>
    /// Container for the identify information of a 
    /// <see cref="PELTELOR.ElreVia.VisualElem.IVisualElement">visual element</see>.
    /// <para>
    /// This class contains all information that is is needed to identify a 
    /// visual element.
    /// This information is always needed for an instance, because an instance
    /// is always characterized by some information here.
    /// </para>
    /// </summary>
    /// <inheritdoc/>
    public class VisualElementIdentification :
        IVisualElementIdentification8,
        IVisualElementIdentification7,
        IVisualElementIdentification6,
        IVisualElementIdentification5,
        IVisualElementIdentification4,
        IVisualElementIdentification3,
        IVisualElementIdentification2,
        IVisualElementIdentification,
        INeedsAdditionalLibraries,
        IHasAssociatedOnlineHelpTopic2,
        IHasAssociatedOnlineHelpTopic
    {
        private IRepositorySource _src;
        private IRepositoryProfile _profile;
        private string _subElementLibrary;
        private string _stCategory;
        private string _stDescription;
        private ITypeNodeTree _tntElement;
        private string[] _stsInputNames;
        private VisualElementType _elemType;
        private string _stSubElemMember;
        private AvailableInputEvent[] _availableEvents;
        private int _nNumberOfLmGuids;
        private LocalizedEntity<string> _nameLocalization;
        private LocalizedEntity<string> _descriptionLocalization;
        private LocalizedEntity<string> _categoryLocalization;
        private LocalizedEntity<string[]> _subElementsLocalization;
        private int _iSortFlag;
        private string _stVisualElemDelegateGuid;
        private string _stTypeName = string.Empty;
        private string _stName = string.Empty;
        private string[] _SubElementTypes = new string[0];
        private string[] _subElementLocalizationKeys = new string[0];
        private System.Drawing.Icon[] _smallIcons = new System.Drawing.Icon[0];
        private System.Drawing.Icon[] _largeIcons = new System.Drawing.Icon[0];
        private string _stInstallationLibrary = string.Empty;
        private IVisualElementInputInformation[] _inputs = new IVisualElementInputInformation[0];
        private string[] _stsAddLibs = new string[0];
        private UInt32 _iMinOfflinePaintBufferSize = DEFAULT_OFFLINE_PAINT_BUFFER_SIZE;
        private bool _bVisible = true;
        private System.Collections.Hashtable _htAttributes = new System.Collections.Hashtable();
        private System.Collections.Hashtable _htInterfaces = new System.Collections.Hashtable();

        #region Implementazion of stub methods
        /// <summary>
        /// Creates an empty <see cref="VisualElementIdentification"/>-Object.
        /// </summary>
        public VisualElementIdentification()
        {
        }

        /// <summary>
        /// Create a <see cref="VisualElementIdentification"/>-Object from
        /// an <see cref="PELTELOR.ElreVia.Core.LanguageModel.ISignature">Signature</see>.
        /// </summary>
        /// <param name="signElement">Language model information of the element</param>
        /// <param name="stLibName">The library the element derives from.</param>
        /// <param name="stsDepLibs">All low-level libraries used by 
        /// <paramref name="signElement"/> but not inherited across multiple 
        /// library levels.</param>
        /// <exception cref="System.ArgumentNullException"> <paramref name="signElement"/>, 
        /// <paramref name="stLibName"/> or <paramref name="stsDepLibs"/> 
        /// is a null reference.</exception>
        /// <exception cref="System.ArgumentException"> <paramref name="stLibName"/> 
        /// is an empty string.<br/>
        /// <paramref name="signElement"/> does not represent a valid visual element, 
        /// according to ElreVia-build-in criteria.</exception>
        public VisualElementIdentification(ISignature signElement, string stLibName, string[] stsDepLibs)
        {
            if (signElement == null)
                throw new ArgumentNullException("signElement");

            if (stLibName == null)
                throw new ArgumentNullException("stLibName");

            if (stLibName.Length == 0)
                throw new ArgumentException("stLibName");

            if (stsDepLibs == null)
                throw new ArgumentNullException("stsDepLibs");

            var wrapper = new VisualElementSignatureWrapper(signElement);
            if (!wrapper.Valid)
                throw new ArgumentException("No valid Visual element", "signElement");

            _stInstallationLibrary = stLibName;
            _smallIcons = wrapper.SmallIcons;
            _largeIcons = wrapper.LargeIcons;
            _stName = wrapper.ElementName;
            _stTypeName = wrapper.TypeName;
            AssignSubElementTypes(wrapper.SubTypes);
            _stCategory = wrapper.Category;
            _inputs = wrapper.AllowedInputs;
            _stDescription = wrapper.Description;
            _elemType = wrapper.Type;
            _stSubElemMember = wrapper.SubTypeMember;

            // The type node tree is built from the raw signature, not from the wrapper.
            _tntElement = APEnvironment.TypeNodeTreeGenerator.Generate(signElement);
            
            _stsAddLibs = stsDepLibs;
            _availableEvents = wrapper.AvailableInputEvents;
            _nNumberOfLmGuids = wrapper.NumberOfLmGuids;
            _iSortFlag = wrapper.SortFlag;
            _stVisualElemDelegateGuid = wrapper.VisualElemDelegateGuid;
            _bVisible = wrapper.ElementVisible;

            #region Localizations
            TextLocalizationHelper textLocalizer;
            
            if (signElement.HasAttribute(ATTRIBUTE_DEFAULT_OFFLINE_PAINT_BUFFER_SIZE))
            {
                string minOfflinePaintBufferSize = signElement.GetAttributeValue(ATTRIBUTE_DEFAULT_OFFLINE_PAINT_BUFFER_SIZE);
                if (!String.IsNullOrEmpty(minOfflinePaintBufferSize))
                {
                    try
                    {
                        // Parse failure or overflow keeps the DEFAULT_OFFLINE_PAINT_BUFFER_SIZE of
                        // 10000. For example, "-5" or "5000000000" both fall back. The value is
                        // unsigned, so it is never negative.
                        _iMinOfflinePaintBufferSize = UInt32.Parse(minOfflinePaintBufferSize);
                    }
                    catch (Exception)
                    {
                        // In an unexpected case self.MinOfflinePaintBufferSize stays on startup value.
                        // We ignore an exception here because of erroneous VE library attributes.                        
                    }
                }
            }

            textLocalizer = new TextLocalizationHelper(_stInstallationLibrary);
            foreach (string stAttribute in signElement.Attributes)
            {
                // Name, description and category localization is handled extra, because they are
                // not only a string. They have more properties (like GetLocalization()).
                // Read and store them here.
                if (stAttribute == "NameTextId")
                {
                    FillLocalizationByAttributes(stAttribute, textLocalizer, signElement, ref _nameLocalization);
                }
                else if (stAttribute == "DescriptionTextId")
                {
                    FillLocalizationByAttributes(stAttribute, textLocalizer, signElement, ref _descriptionLocalization);
                }
                else if (stAttribute == "Category")
                {
                    FillLocalizationByAttributes(stAttribute, textLocalizer, signElement, ref _categoryLocalization);
                }

                string attValue = signElement.GetAttributeValue(stAttribute);
                // some attributes are lib-dependent and need some postprocessing
                if (stAttribute == "includewebvisualizationextensions")
                    attValue = AddNamespaceToWebvisuExtensionInclude(attValue, stLibName);

                // Attribute keys are stored lower-cased, so HasAttribute and GetAttributeValue
                // lower-case their argument before lookup. Hashtable.Add throws if two attribute
                // names differ only in case.
                _htAttributes.Add(stAttribute.ToLowerInvariant(), attValue);
            }
            #endregion

            var sign2 = signElement as ISignature2;
            if (sign2 != null)
            {
                IExpression[] interfaces = sign2.InterfaceExpressions;
                if (interfaces != null && interfaces.Length > 0)
                {
                    foreach (IExpression exp in interfaces)
                        _htInterfaces.Add(((IExprement)exp).ToString().ToLowerInvariant(), null);
                }
            }

            Debug.Assert(_tntElement != null);
            Debug.Assert(SubElementTypes != null && SmallIcons != null && LargeIcons != null);
            // Either each subtype has one small and one large icon, or there are no subtypes and
            // exactly one icon of each size. For example, three subtypes need three small and
            // three large icons.
            Debug.Assert(
                SubElementTypes.Length == SmallIcons.Length && SmallIcons.Length == LargeIcons.Length ||
                SubElementTypes.Length == 0 && SmallIcons.Length == 1 && LargeIcons.Length == 1);
        }

        private string AddNamespaceToWebvisuExtensionInclude(string attrValue, string libName)
        {
            Debug.Assert(libName != null, "libName != null");
            if (attrValue == null)
                return null;

            string libTitle, libVersion, libVendor;
            // If the display name cannot be parsed, the value is kept as given.
            if (((ILibraryLoader3)APEnvironment.LibraryLoader).ParseDisplayName(libName, out libTitle, out libVersion, out libVendor))
                return LibraryUtils.LibraryNamespaceFromLibTitle(libTitle) + "." + attrValue;
            else
                return attrValue;
        }

        /// <summary>
        /// According to <paramref name="stAttribute"/> fill out the
        /// <see cref="LocalizedEntity"/> with startup localization of all
        /// known language as well as the default language.
        /// <para>For details see <see cref="CreateLocalization"/> .</para>
        /// </summary>
        /// <param name="stAttribute">Attribute to read out.</param>
        /// <param name="localizer">The key-to-text converter.</param>
        /// <param name="sign">Language model element contains the attribute.</param>
        /// <param name="localizedString">The localization result.</param>
        private void FillLocalizationByAttributes(string stAttribute, TextLocalizationHelper localizer, ISignature sign, ref LocalizedEntity<string> localizedString)
        {
            string defaultText;
            var localizationsOfTexts = localizer.GetAllLanguageTexts(sign.GetAttributeValue(stAttribute), out defaultText);

            localizedString = new LocalizedEntity<string>(localizationsOfTexts, defaultText);
        }

        /// <summary>
        /// Assign all information about subelementtypes to the identification.
        /// </summary>
        /// <param name="subElementInfo">The subelement type information.</param>
        private void AssignSubElementTypes(SubElementTypeInfo subElementInfo)
        {
            // assign the names
            if (subElementInfo == null)
            {
                _SubElementTypes = new string[0];
                // Both are null here, not empty. UpdateSubElementTypeTexts and ForPersistency must
                // tolerate null keys.
                _subElementsLocalization = null;
                _subElementLocalizationKeys = null;
                return;
            }

            _subElementLocalizationKeys = subElementInfo.DisplayTextAttributes;
            _subElementLibrary = subElementInfo.LibraryPath;
            // _SubElementTypes holds the type-name keys. They serve as the default array of the
            // sub-element localization and as the lookup names for images and persistence.
            _SubElementTypes = new string[subElementInfo.Count];

            // assign the names as keys for lateron directly be able to detect if something changes
            for (int i = 0; i < subElementInfo.Count; i++)
            {
                _SubElementTypes[i] = subElementInfo.TypeNames2Localization[i].Key;
            }
            var stSubElementLocalizationDict =  UniformifyLocalizableTexts(subElementInfo);
            _subElementsLocalization = new LocalizedEntity<string[]>(stSubElementLocalizationDict, _SubElementTypes);
        }

        /// <summary>
        /// Go through all <see cref="SubElementTypeInfo"/> localizations.
        /// Because every specific project language is desired to have its own complete localization array of all subelement types to derive from,
        /// every language with at least one translated text gets its own complete localization array.
        /// If a specific text is not localized into this language, the default language is taken instead.
        /// </summary>
        /// <param name="subElementInfo">The subelementtype info object holding 
        /// localization informations to unify.</param>
        /// <returns></returns>
        private Dictionary<string, string[]> UniformifyLocalizableTexts(SubElementTypeInfo subElementInfo)
        {
            Debug.Assert(subElementInfo != null, "subElementInfo != null");
            // Languages are matched with LocalizationLanguages.LanguageComparer, not the default
            // string comparer. This decides which language keys fold into one array.
            var localizationResult = new Dictionary<string, string[]> (LocalizationLanguages.LanguageComparer);

            // loop through subelementtypes
            for (int index = 0; index < subElementInfo.Count; index++)
            {
                var currentSubTypeLocalization = subElementInfo.TypeNames2Localization[index];
                var localeEntries = currentSubTypeLocalization.Value != null ? currentSubTypeLocalization.Value.GetAllLanguageEntries() : null;

                // In case this LocalizedEntity has localized texts,
                if (localeEntries != null)
                {
                    foreach (var locales in localeEntries)
                    {
                        string[] localeArray;
                        if (!localizationResult.TryGetValue(locales.Key, out localeArray))
                        {
                            // The first time a language shows up at subtype index n, a full-length
                            // array is created for it. Slots 0 to n-1 are back-filled with each
                            // earlier subtype's default text, so every language array covers all
                            // subtypes.
                            localeArray = new string[subElementInfo.Count];
                            localizationResult.Add(locales.Key, localeArray);

                            // Fill up the not-localized texts of the current subtype with the default language
                            for (int determineNullForAllPrevIndex = 0; determineNullForAllPrevIndex < index; determineNullForAllPrevIndex++)
                            {
                                Debug.Assert(localeArray[determineNullForAllPrevIndex] == null);
                                var subTypeLocalization = subElementInfo.TypeNames2Localization[determineNullForAllPrevIndex];                                

                                // An earlier subtype without localization falls back to its best
                                // possible default text.
                                localeArray[determineNullForAllPrevIndex] = GetBestPossibleDefaultLocalization(subTypeLocalization);                                
                            }
                        }

                        // The key comes from the LanguageComparer-backed dictionary. Two entries
                        // that compare equal under it share one array, and the later one
                        // overwrites this index.
                        localeArray[index] = locales.Value;
                    }
                }
                // In case this LocalizedEntity does no localization - take the keys for each language
                else
                {
                    // A subtype without localization writes its best default into every language
                    // already collected. A language first seen at a later index gets this slot
                    // back-filled by the loop above.
                    foreach (var localized in localizationResult)
                    {
                        localized.Value[index] = GetBestPossibleDefaultLocalization(currentSubTypeLocalization);
                    }
                }
            }

            return localizationResult;
        }

        /// <summary>
        /// Get the best possible text for a subElementEntry
        /// </summary>
        /// <param name="subElementEntry">KeyValuePair containing subelement type name and the localization.</param>
        /// <returns></returns>
        private string GetBestPossibleDefaultLocalization(KeyValuePair<string, LocalizedEntity<string>> subElementEntry)
        {
            // Use type name as default in case the element has not localization
            if (subElementEntry.Value == null)
            {
                return subElementEntry.Key;
            }

            // Return the default localization created in xmlreading process
            if (subElementEntry.Value.GetDefault() != null)
            {
                return subElementEntry.Value.GetDefault();
            }

            return subElementEntry.Key; 
           
        }
        
        internal UInt32 GetMinOfflinePaintBufferSize()
        {
            return this._iMinOfflinePaintBufferSize;
        }
        #endregion

        /// <summary>
        /// Gets or sets the available inputs for this element.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Case: Set property to null.</exception>
        #region IVisualElementIdentification Member

        /// <inheritdoc/>
        public IVisualElementInputInformation[] AvailableInputs
        {
            get
            {
                return this._inputs;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("AvailableInputs");

                _inputs = value;
            }
        }

        /// <summary>
        /// Gets or sets the visual element repository source that provides
        /// this element.
        /// </summary>
        /// <exception cref="InvalidOperationException">Access before 
        /// assigning a repository source not allowed.</exception>
        /// <exception cref="ArgumentNullException">Attempt to assign a null
        /// reference to the setter of this property.</exception>
        public IRepositorySource Source
        {
            get
            {
                // Source and InstallationProfile throw until they are assigned. _Source reads the
                // field directly and returns null instead of throwing.
                if (_src == null)
                    throw new InvalidOperationException("Access to Source is not allowed when it is not yet set.");
                return _src;
            }
            set
            {
                _src = value;
            }
        }

        /// <summary>
        /// Gets or sets the available subelements for this element.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Case: Set property to null.</exception>
        public string[] SubElementTypes
        {
            get
            {
                return _SubElementTypes;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("SubElementTypes");
                _SubElementTypes = value;
            }
        }

        /// <summary>
        /// Gets or sets the small icons of this element.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Case: Set property to null.</exception>
        public System.Drawing.Icon[] SmallIcons
        {
            get
            {
                return _smallIcons;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("SmallIcons");
                _smallIcons = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the library that provides  this element.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Case: Set property to null.</exception>
        public string InstallationLibrary
        {
            get
            {
                return _stInstallationLibrary;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("InstallationLibrary");
                _stInstallationLibrary = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of this element.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Case: Set property to null.</exception>
        public string Name
        {
            get
            {
                return _stName;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("Name");
                _stName = value;
            }
        }

        /// <summary>
        /// Gets or sets the large icons of this element.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Case: Set property to null.</exception>
        public System.Drawing.Icon[] LargeIcons
        {
            get
            {
                return _largeIcons;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("LargeIcons");
                _largeIcons = value;
            }
        }

        /// <summary>
        /// Gets or sets the type name of this element.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Case: Set property to null.</exception>
        public string TypeName
        {
            get
            {
                return _stTypeName;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("TypeName");
                _stTypeName = value;
            }
        }

        /// <summary>
        /// Gets the id of the element's configuration: its type name, by which the repository keys it.
        /// </summary>
        public string ConfigId
        {
            get { return _stTypeName; }
        }

        /// <summary>
        /// Gets the category by which this element is classified.
        /// </summary>
        /// <returns>Name of the category.</returns>
        public string Category
        {
            get
            {
                string stLocalization;
                // An empty localization falls back to the raw category. Description below falls
                // back only on null, so an empty localized description is returned as it is.
                if (_categoryLocalization == null || String.IsNullOrEmpty(stLocalization = _categoryLocalization.GetLocalization()))
                    return _stCategory;
                return stLocalization;
            }
        }

        /// <summary>
        /// Gets the description of this element.
        /// </summary>
        /// <returns>The description text.</returns>
        public string Description
        {
            get
            {
                string stLocalization;
                if (_descriptionLocalization == null || (stLocalization = _descriptionLocalization.GetLocalization()) == null)
                    return _stDescription;
                return stLocalization;
            }
        }


        /// <summary>
        /// Gets the generic syntax tree of the element.
        /// </summary>
        /// <returns>The type node tree.</returns>
        public ITypeNodeTree GenericElementTree
        {
            get
            {
                return _tntElement;
            }
        }

        /// <inheritdoc/>
        public string SubElementMember 
        {
            get
            {
                return _stSubElemMember;
            }
        }

        /// <summary>
        /// Gets the type of the visual element.
        /// </summary>
        /// <returns>An value specifying the visual element type.</returns>
        public VisualElementType ElementType
        {
            get
            {
                return _elemType;
            }
        }

        /// <summary>
        /// Gets the version of this element.
        /// </summary>
        /// <returns>Version information.</returns>
        public IVersion Version
        {
            get
            {
                // Version information is not provided.
                return null;
            }
        }
        #endregion

    
        internal IRepositorySource _Source
        {
            get
            {
                return this._src;
            }
            set
            {
                _src = value;
            }
        }

        /// <summary>
        /// Gets or sets the persisted information of this element.
        /// <br/>---<br/>
        /// <see cref="VisualElementIdentification"/> and <see cref="VisualElementPersistentInfo"/> 
        /// contain information in parallel.
        /// The persisted information is usually loaded and stored within the 
        /// repository source. 
        /// The identification information can become incomplete 
        /// (depending on the the source of which is was constructed).
        /// </summary>
        internal VisualElementPersistentInfo ForPersistency
        {
            get
            {
                VisualElementPersistentInfo vepi = new VisualElementPersistentInfo();

                // Persistence stores the default-language text, not the current localization. It
                // falls back to the raw category when no default exists.
                vepi.Category = this._categoryLocalization != null ? this._categoryLocalization.GetDefault() : _stCategory;
                if (vepi.Category == null)
                    vepi.Category = _stCategory;
                vepi.LibDisplayName = this.InstallationLibrary;
                vepi.SubTypes = this.SubElementTypes;
                vepi.TypeName = this.TypeName;         
                vepi.Name = this._stName;
                vepi.Description = this._descriptionLocalization != null ? this._descriptionLocalization.GetDefault() : _stDescription;
                vepi.TypeNodeTree = this._tntElement;
                vepi.SubElemMember = this._stSubElemMember;
                vepi.Type = this._elemType;

                System.Collections.ArrayList arrNames = new System.Collections.ArrayList();
                foreach (IVisualElementInputInformation iInput in _inputs)
                    arrNames.Add(iInput.Name);
                // The getter rebuilds _stsInputNames from _inputs as a side effect. Reading
                // ForPersistency after AssignInputs refills the list that AssignInputs cleared.
                _stsInputNames = new string[arrNames.Count];
                arrNames.CopyTo(_stsInputNames);

                vepi.Inputs = this._stsInputNames;
                vepi.AdditionalLibraries = this._stsAddLibs;
                vepi.AvailableEvents = this._availableEvents;

                vepi.NumberOfLmGuids = this._nNumberOfLmGuids;
                vepi.SortFlag = this._iSortFlag;
                vepi.VisualElemDelegate = this._stVisualElemDelegateGuid;
                // The attribute and interface tables are handed over by reference, not copied.
                vepi.Attributes = this._htAttributes;
                vepi.Interfaces = this._htInterfaces;

                vepi.Visible = this._bVisible;

                vepi.MinimalPaintBufferSize = this._iMinOfflinePaintBufferSize;
                
                // We need dictionaries not LocalizedTexts, so we get all allready autoconverted languages.
                vepi.NameLocalization = this._nameLocalization != null ? this._nameLocalization.GetAllLanguageEntries() : null;
                vepi.DescLocalization = this._descriptionLocalization != null ? this._descriptionLocalization.GetAllLanguageEntries() : null;
                vepi.CategoryLocalization = this._categoryLocalization != null ? this._categoryLocalization.GetAllLanguageEntries() : null;
                vepi.SubElementLocalization = this._subElementsLocalization != null ? this._subElementsLocalization.GetAllLanguageEntries() : null;

                vepi.SubTypesLibrary = _subElementLibrary;
                vepi.SubTypesLocalizationKeys = _subElementLocalizationKeys;



                return vepi;
            }
            set
            {
                Debug.Assert(value != null);

                this._stCategory = value.Category;
                this._stInstallationLibrary = value.LibDisplayName;
                this._SubElementTypes = value.SubTypes;
                this._stTypeName = value.TypeName;
                this._stName = value.Name;
                this._tntElement = value.TypeNodeTree;
                // Only input names are restored here. AvailableInputs stays as it was until
                // AssignInputs filters the full input list against these names.
                this._stsInputNames = value.Inputs;
                //Note: IVisualElementIdentification.AvailableInputs must be set by
                //VisualElementPersistence.LoadVisualElementIdentification
                this._stDescription = value.Description;
                this._elemType = value.Type;
                this._stSubElemMember = value.SubElemMember;
                this._stsAddLibs = value.AdditionalLibraries;
                this._availableEvents = value.AvailableEvents;

                this._nNumberOfLmGuids = value.NumberOfLmGuids;
                this._iSortFlag = value.SortFlag;
                this._stVisualElemDelegateGuid = value.VisualElemDelegate;
                this._htAttributes = value.Attributes;
                this._htInterfaces = value.Interfaces;

                this._iMinOfflinePaintBufferSize = value.MinimalPaintBufferSize;

                this._bVisible = value.Visible;
                
                // The stored texts are paired with the plain field as their default. That field
                // must be set first, which is why these lines come after the scalar assignments.
                this._nameLocalization = value.NameLocalization != null ? new LocalizedEntity<string>(value.NameLocalization, _stName) : null;
                this._descriptionLocalization = value.DescLocalization != null ? new LocalizedEntity<string>(value.DescLocalization, _stDescription) : null;
                this._categoryLocalization = value.CategoryLocalization != null ? new LocalizedEntity<string>(value.CategoryLocalization, _stCategory) : null;
                this._subElementsLocalization = value.SubElementLocalization != null ? new LocalizedEntity<string[]>(value.SubElementLocalization, _SubElementTypes) : null;

                _subElementLibrary = value.SubTypesLibrary;
                _subElementLocalizationKeys = value.SubTypesLocalizationKeys;
            }
        }

        /// <summary>
        /// Filter the inputs.
        /// This method removes inputs from <see cref="IVisualElementInputInformation"/> which are not
        /// occur in either _stsInputNames (use case: load persistance data) 
        /// or _inputs (use case: load a LM).
        /// </summary>
        /// <param name="inputsAll"></param>
        internal void AssignInputs(IVisualElementInputInformation[] inputsAll)
        {
            System.Collections.ArrayList arr = new System.Collections.ArrayList();
            foreach (IVisualElementInputInformation iInput in inputsAll)
            {
                // Names from persistence, matched case-sensitively, take priority. Otherwise the
                // existing _inputs are matched case-insensitively. If both are empty, the result
                // is an empty input list.
                if (_stsInputNames != null && _stsInputNames.Length > 0)
                {
                    if (System.Array.IndexOf(_stsInputNames, iInput.Name) != -1)
                        arr.Add(iInput);
                }
                else if (_inputs != null && _inputs.Length > 0)
                {
                    // Duplicate names in _inputs add the same input more than once.
                    foreach (IVisualElementInputInformation iValidInput in _inputs)
                        if (string.Compare(iValidInput.Name, iInput.Name, StringComparison.OrdinalIgnoreCase) == 0)
                            arr.Add(iInput);
                }
            }
            _inputs = new IVisualElementInputInformation[arr.Count];
            arr.CopyTo(_inputs);

            // The names are cleared so that a second call filters by the current _inputs instead.
            _stsInputNames = new string[0];
        }

        /// <inheritdoc/>
        public String[] AdditionalLibrariesToLoad
        {
            get { return _stsAddLibs; }
        }

        /// <inheritdoc/>
        public IAvailableInputEvent[] AvailableInputEvents
        {
            get { return _availableEvents; }
        }

        /// <inheritdoc/>
        public int NumberOfLanguageModelGuids
        {
            get { return _nNumberOfLmGuids; }
        }

        /// <inheritdoc/>
        public int GetSortFlag()
        {
            return _iSortFlag;
        }

        /// <inheritdoc/>
        public string GetVisualElemDelegateGuid()
        {
            return _stVisualElemDelegateGuid;
        }

        /// <inheritdoc/>
        public bool Visible
        {
            get
            {
                return this._bVisible;
            }
        }

        /// <summary>
        /// Gets or sets the profile used for <see cref="InstallationLibrary"/>.
        /// </summary>
        public IRepositoryProfile InstallationProfile
        {
            get
            {
                if (_profile == null)
                    throw new InvalidOperationException("Access to InstallationProfile is not allowed when it is not yet set.");
                return _profile;
            }
            set
            {
                _profile = value;
            }
        }
        
        #region IHasGenericAttributes Member

        /// <inheritdoc/>
        public bool HasAttribute(string stAttribute)
        {
            return this._htAttributes.ContainsKey(stAttribute.ToLowerInvariant());
        }

        /// <inheritdoc/>
        public string GetAttributeValue(string stAttribute)
        {
            string stValue = null;
            if(this.HasAttribute(stAttribute))
                stValue = (string) _htAttributes[stAttribute.ToLowerInvariant()];

            return stValue;
        }

        #endregion

        /// <summary>
        /// Name localized to current working language.
        /// </summary>
        /// <exception cref="InvalidOperationException">Current environment application is missing.</exception>        
        public string LocalizedName
        {
            get
            {
                string localization;
                if (_nameLocalization == null || string.IsNullOrEmpty(localization = _nameLocalization.GetLocalization()))
                {
                    return _stName;
                }

                return localization;
            }
        }

        /// <inheritdoc/>
        public bool IsInterfaceImplemented(string stInterface)
        {
            return _htInterfaces.ContainsKey(stInterface.ToLowerInvariant());
        }

        /// <summary>
        /// Gets the current localization for subelementtypes
        /// </summary>
        public string[] LocalizedSubElementTypes
        {
            get
            {
                // An empty or null list is returned unchanged, without consulting the
                // localization.
                if (_SubElementTypes == null || _SubElementTypes.Length == 0)
                {
                    return _SubElementTypes;
                }

                string[] localizedSubElementType;
                if (_subElementsLocalization == null || (localizedSubElementType = _subElementsLocalization.GetLocalization()) == null)
                {
                    return _SubElementTypes;
                }
                return localizedSubElementType;
            }
        }

        /// <summary>
        /// Set the current <see cref="LocalizedEntity{T}"/> s of all texts in this <c>VE-Id</c> to refresh on next read.
        /// </summary>
        internal void InvalidateLocalization()
        {
            if (_categoryLocalization != null)
                _categoryLocalization.Invalidate();

            if (_descriptionLocalization != null)
                _descriptionLocalization.Invalidate();

            if (_nameLocalization != null)
                _nameLocalization.Invalidate();

            if (_subElementsLocalization != null)
                _subElementsLocalization.Invalidate();
        }

        #region IHasAssociatedOnlineHelpTopic Members

        public string GetOnlineHelpKeyword()
        {
            // no keyword - only URL, because there is no way to declare a help topic for a type that is
            // in a library.
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            // This yields null when there are no explicit URLs, because GetOnlineHelpUrls then
            // returns null, not an empty sequence.
            return GetOnlineHelpUrls()
                ?.FirstOrDefault(url => url != null);
        }

        /// <summary>
        /// Get all online help URLs of the current visual element.
        /// </summary>
        /// <inheritdoc/>
        public IEnumerable<string> GetOnlineHelpUrls()
        {
            LList<string> helpUrls = null;

            // Use an element specific URL - there may be several different help urls.
            // Example: Main doc entry at beginning of doc file and special doc section inside the file _about_ this vis. element.
            string explicitOnlineHelpUrl = GetAttributeValue("ExplicitOnlineHelpUrl");
            if (!string.IsNullOrEmpty(explicitOnlineHelpUrl))
            {
                helpUrls = new LList<string>();
                // The attribute holds several URLs separated by ';'. Empty segments are skipped,
                // so "a;;b;" yields "a" and "b".
                foreach (var oneHelpUrl in explicitOnlineHelpUrl.Split(new char[] { ';' }))
                {
                    if (!string.IsNullOrEmpty(oneHelpUrl))
                    {
                        helpUrls.Add(oneHelpUrl);
                    }
                }
            }

            return helpUrls;
        }
        #endregion        

        /// <summary>
        /// Loads the element preview image for given preview size.
        /// If the cache is invalid the image will be recreated.
        /// </summary>
        /// <param name="style">The actual visualization style.</param>
        /// <param name="iPreferedImageSize">The prefered image size. Valied values are 100 pixel or 200 pixel.
        /// A value smaller than 100 will be set to 100. A value greater than 100 will be set to 200.</param>
        /// <returns>
        /// The element preview image. Null if creation is not available.
        /// </returns>
        public System.Drawing.Image GetImageWithPreferedImageSize(IVisualizationStyle style, int iPreferedImageSize)
        {
            Image image = null;

            // Any request above 100 becomes 200, and anything up to 100 becomes 100. For example,
            // 150 maps to 200 and 99 maps to 100.
            if (iPreferedImageSize <= 100)
                iPreferedImageSize = 100; // small images; max 100 x 100 pixels
            else
                iPreferedImageSize = 200; // middle images; max 200 x 200 pixels

            string stTypeName = _stTypeName;
            List<string> list = null;
            try
            {
                // Creation failures are swallowed. Because image or list is then null, the method
                // returns null.
                image = ElementImageCreator.LoadOrCreatePreviewImage(iPreferedImageSize, style, out list);
            }
            catch (System.Exception)
            {
            }

            if (list != null && list.Contains(stTypeName) && null != image)
            {
                // The shared preview image holds square tiles for all elements. This element's
                // tile is picked by the position of its type name in the returned list.
                int iPos = list.IndexOf(stTypeName);
                image = ImageHelper.ReadSquareElementIconsFromImage(image, iPreferedImageSize, iPos);
            }
            else
            {
                return null;
            }
            return image;
        }

        /// <summary>
        /// Write the texts stored in this elements persistence table, to the persistantTexts. For detail on Pesistence tables see: 
        /// <see cref="PELTELOR.ElreVia.VisualElemRepository.Profiles.LibraryPersistence.LoadLibrary(
        /// PELTELOR.ElreVia.ProjectArchive.Reading.ProjectReader, 
        /// PELTELOR.ElreVia.ProjectArchive.Reading.TablesReadList, 
        /// System.Collections.IDictionary, PersistantTextsTable, 
        /// VisualObject.IVisualObjectCreator, string)"/>
        /// </summary>
        /// <param name="persistantTexts">Te persistance table texts are stored to.</param>
        internal void UpdateStoredTexts(PersistantTextsTable persistantTexts)
        {
            Debug.Assert(persistantTexts != null, "persistantTexts != null");
            UpdateTextsByAttribute("NameTextId", persistantTexts, ref this._nameLocalization);
            UpdateTextsByAttribute("DescriptionTextId", persistantTexts, ref this._descriptionLocalization);
            UpdateTextsByAttribute("Category", persistantTexts, ref this._categoryLocalization);

            UpdateSubElementTypeTexts(persistantTexts);

            // This assumes _availableEvents is not null, which holds when it is set from a
            // signature or persisted data that had events.
            foreach (AvailableInputEvent inputEvt in _availableEvents)
                inputEvt.UpdateStoredTexts(persistantTexts);
        }

        private void UpdateSubElementTypeTexts(PersistantTextsTable persistantTexts)
        {
            Debug.Assert(persistantTexts != null, "persistantTexts != null");
            if (_SubElementTypes.Length == 0)
                return;

            // Without a subtype library or localization keys there is nothing to look up, and the
            // existing sub-element localization is kept.
            if (_subElementLibrary == null || _subElementLocalizationKeys == null)
                return;

            var type2Localization = new List<KeyValuePair<string, LocalizedEntity<string>>>();
            var textHelper = new PersistantTextListLocalizationHelper(persistantTexts, _subElementLibrary);
            // Keys and types are paired by index. A key that is null, or that has no stored texts,
            // gives that subtype a null localization, so it falls back to its type name.
            Debug.Assert(this._SubElementTypes.Length == this._subElementLocalizationKeys.Length, "this._SubElementTypes.Length == this._subElementLocalizationKeys.Length");
            for (int i = 0; i < _SubElementTypes.Length; i++)
            {
                Dictionary<string, string> localizedTexts;
                string defaultLocalization;
                LocalizedEntity<string> localizedEntity = null;
                if (this._subElementLocalizationKeys[i] != null && textHelper.TryGetAllLanguageTexts(this._subElementLocalizationKeys[i], out localizedTexts, out defaultLocalization))
                    localizedEntity = new LocalizedEntity<string>(localizedTexts, defaultLocalization);

                type2Localization.Add(
                    new KeyValuePair<string, LocalizedEntity<string>>(_SubElementTypes[i], localizedEntity));
            }

            var subTypeInfo = new SubElementTypeInfo(this._subElementLibrary, type2Localization, this._subElementLocalizationKeys);
            var stSubElementLocalizationDict = UniformifyLocalizableTexts(subTypeInfo);
            this._subElementsLocalization = new LocalizedEntity<string[]>(stSubElementLocalizationDict, _SubElementTypes);
        }

        private void UpdateTextsByAttribute(string attr, PersistantTextsTable persistantTexts, ref LocalizedEntity<string> localization)
        {
            // The attribute name is lower-cased to match the keys in _htAttributes.
            Utilities.UpdateLocalizedTextsByAttribute(attr.ToLowerInvariant(), _htAttributes, this._stInstallationLibrary, persistantTexts, ref localization);
        }

        internal static readonly uint DEFAULT_OFFLINE_PAINT_BUFFER_SIZE = 10000;

        private static readonly string ATTRIBUTE_DEFAULT_OFFLINE_PAINT_BUFFER_SIZE = "MinimumOfflinePaintBufferSize";
    }
}
