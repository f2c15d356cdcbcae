/*
 * Holds one target directory definition of a package: an id, a localized name, an optional
 * description, whether the user is prompted, and an optional default value. The XML constructor
 * reads these values and rejects a definition that neither prompts nor supplies a default. The
 * parameterless constructor starts with prompting on, so the pair is valid from the start. The
 * property setters apply no such check.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.PackageManagement
{
	[Serializable]
	class TargetDirectoryDefinition : AbstractAnnotation, ITargetDirectoryDefinition2
    {
        private Int32 _nId;

        private ILocalizedString _lstName;

        private ILocalizedString _lstDescription;

        private Boolean _bPromptUser;

        private String _stDefaultValue;

        /// <summary>
        /// The element and package must be non-null. The package only supplies the string table
        /// used for the localized name and description.
        /// </summary>
        internal TargetDirectoryDefinition(XmlElement element, Package package)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			if (package == null)
				throw new ArgumentNullException("package");

			XmlHelper.CheckAllowedElementsNoAttributes(element, new String[] { "Id", "Name", "Description", "PromptUser", "DefaultValue", "Annotation" });
			_nId           = XmlHelper.GetRequiredIntElement(element, "Id");
			_lstName       = XmlHelper.GetRequiredLocalizedStringElement(element, "Name", package.StringTable);
			_lstDescription = XmlHelper.GetOptionalLocalizedStringElement(element, "Description", String.Empty, package.StringTable);
			// PromptUser defaults to true when omitted, so a definition with neither PromptUser
			// nor DefaultValue is accepted.
			_bPromptUser    = XmlHelper.GetOptionalBoolElement(element, "PromptUser", true);
            _stAnnotation   = XmlHelper.GetOptionalStringElement(element, "Annotation");

            XmlElement defaultValueElement = XmlHelper.GetOptionalSingleElement(element, "DefaultValue");
            if (defaultValueElement != null)
            {
                // DefaultValue holds plain text only. Its InnerText is stored untrimmed, so a
                // value of " Tools " keeps its spaces; only the emptiness test trims.
                XmlHelper.CheckAllowedElementsNoAttributes(defaultValueElement, new String[0]);
                _stDefaultValue = defaultValueElement.InnerText;
                if (_stDefaultValue.Trim().Length == 0)		// If the DefaultValue element is empty, it is the same as if the element was missing.
                    _stDefaultValue = null;
            }
            // A definition must either prompt or carry a default. Example: PromptUser false with a
            // DefaultValue of three spaces trims to empty, becomes null and throws. PromptUser
            // false with a non-blank value passes.
            if (_stDefaultValue == null && _bPromptUser == false)
            {
                throw new XmlSchemaException(Properties.Resources.MissingDefaultValue);
            }
        }

        /// <summary>
        /// With prompting on, no default is needed. Id starts at 0, and Name, Description and
        /// DefaultValue stay null until they are set.
        /// </summary>
        internal TargetDirectoryDefinition()
        {
            this._bPromptUser = true;
        }

        #region values

        [System.ComponentModel.Browsable(true),
        System.ComponentModel.TypeConverter(typeof(IntConverter)),
        LocalizedDisplayName("PropertyGridTargetDirectoryDefinitionDisplayNameAttributeId"),
        LocalizedDescription("PropertyGridTargetDirectoryDefinitionDescriptionAttributeId")]
		public Int32 Id
		{
			get { return _nId; }
			set { this._nId = value; }
		}

		[System.ComponentModel.Browsable(true)]
        [System.ComponentModel.TypeConverter(typeof(LocalizedStringConverter))]   // Set the TypeConverter so the SubProperties are shown with the '+' sign in the property grid
		[Mandatory(MandatoryCheckType.String)]
        [LocalizedDisplayName("PropertyGridTargetDirectoryDefinitionDisplayNameAttributeName")]
        [LocalizedDescription("PropertyGridTargetDirectoryDefinitionDescriptionAttributeName")]
        public ILocalizedString Name
		{
			get { return _lstName; }
			set { this._lstName = value; }
		}

		[System.ComponentModel.Browsable(true)]
        [System.ComponentModel.TypeConverter(typeof(LocalizedStringConverter))]   // Set the TypeConverter so the SubProperties are shown with the '+' sign in the property grid
		[LocalizedDisplayName("PropertyGridTargetDirectoryDefinitionDisplayNameAttributeDescription")]
        [LocalizedDescription("PropertyGridTargetDirectoryDefinitionDescriptionAttributeDescription")]
        public ILocalizedString Description
		{
			get { return _lstDescription; }
			set { this._lstDescription = value; }
		}

        [System.ComponentModel.Browsable(true)]
        [LocalizedDisplayName("PropertyGridTargetDirectoryDefinitionDisplayNameAttributePromptUser")]
        [LocalizedDescription("PropertyGridTargetDirectoryDefinitionDescriptionAttributePromptUser")]
        public Boolean PromptUser
		{
			get { return _bPromptUser; }
			set { this._bPromptUser = value; }
		}

        [System.ComponentModel.Browsable(true)]
        [LocalizedDisplayName("PropertyGridTargetDirectoryDefinitionDisplayNameAttributeDefaultValue")]
        [LocalizedDescription("PropertyGridTargetDirectoryDefinitionDescriptionAttributeDefaultValue")]
        public String DefaultValue
        {
            get { return _stDefaultValue; }
            // Stored as given, unlike in the XML constructor: no trimming, no blank-to-null
            // conversion and no check against PromptUser.
            set { this._stDefaultValue = value; }
        }

        #endregion

        #region methods

        public Boolean AcceptsChild(Object child)
        {
            // Accepts no child object of any type.
            return false;
        }

		public String GetOnlineHelpKeyword()
		{
			return null;
		}
		
		public String GetOnlineHelpUrl()
		{
			return "ELREVIA_Package_Designer.chm::/PD_TargetDirectoryDefinition.htm";
        }
        #endregion
	}
}
