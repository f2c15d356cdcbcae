namespace PELTELOR.ElreVia.VisualElem
{
	public abstract class Attributes
	{
        /// <summary>
        /// Every public const string in this class is registered as an attribute name by
        /// reflection, so the value, not the field name, is what element declarations use.
        /// </summary>
        public const string VisualElement = "VisualElement";

        public const string Animation = "Animation";
        public const string Assigndestination = "Assigndestination";
        public const string Input = "Input";
		/// <summary>
		/// The constant name and its value differ. Declarations must use "DirectlyAssignable".
		/// </summary>
		public const string DirectAssignPossible = "DirectlyAssignable";
		
	    public const string Category = "Category";
		/// <summary>
		/// Shares the value "Name" with ComplexInputName, so both resolve to one attribute name.
		/// </summary>
		public const string ElementName	= "Name";
		public const string ElementType = "ElementType";
		public const string EditorType = "EditorType";
		public const string Storable = "Storable";
		public const string Editable = "Editable";
		/// <summary>
		/// Both children constants are spelled out in full as "EditableChildren" and
		/// "VisibleChildren" despite the shorter field names.
		/// </summary>
		public const string EditableChilds = "EditableChildren";
		public const string Visible = "Visible";
		public const string VisibleChilds = "VisibleChildren";
		public const string DynamicArray = "DynamicArray"; 
		public const string ProvideInsertButton = "ProvideInsertButton";
		public const string PolygonPoints = "PolygonPoints";
		public const string FrameReferences = "FrameReferences";
        public const string TableColumns = "TableColumns";
		public const string ExpressionAllowed = "ExpressionAllowed";
		public const string FlagBase = "FlagBase";
		public const string FlagOffset = "FlagOffset";
		public const string FlagValue = "FlagValue";
		public const string FlagVariable = "FlagVariable";
		public const string FrameSelectedIndex = "FrameSelectedIndex";
		public const string InputEvent = "InputEvent";

		public const string ComplexEditor = "ComplexEditor";
		public const string ComplexRenderer = "ComplexRenderer";

        public const string ComplexInput = "ComplexInput";
        public const string ComplexInputName = "Name";
        public const string ComplexInputDescription  = "Description";
        /// <summary>
        /// The value "ComplexInputs" is what declarations carry, not "AllowedComplexInputs".
        /// </summary>
        public const string AllowedComplexInputs = "ComplexInputs";
        
        public const string ExpandFully = "ExpandFully";
        public const string TriggerStandardInput = "TriggerStandardInput";
		
		public const string TextIdNode = "TextIdNode";
		public const string TooltipIdNode = "TooltipIdNode";
		public const string IgnoreOffline = "IgnoreOffline"; //used instead of 'OfflineTextId' or 'OfflineTooltipId' from R2.0
		public const string ImageIdNode = "ImageIdNode";
		public const string ComplexElementInitProvider = "ComplexElementInitProvider";

		public const string VariableValueType = "VariableValueType";

		public const string SubElement = "SubElement";

		public const string DisplayValue = "DisplayValue";
        public const string DisplayValueId = "DisplayValueId";
		
		public const string ConfigurationType = "ConfigurationType";
        public const string ConfigurationDefault = "ConfigurationDefault";

		public const string AssignDest = "AssignDest";
		
		public const string Apply = "Apply";
		public const string ApplySource = "ApplySource";
	    public const string ApplyTarget = "ApplyTarget";
	    public const string I18nText = "I18nText";
	    public const string I18nId = "I18nId";

        public const string ComplexPropertyChangeListener = "ComplexPropertyChangeListener";
		
        public const string VisualElemDelegate = "VisualElemDelegate";

		public const string ParameterStringOf = "ParameterStringOf";

        public const string UseInitValue = "UseInitValue";

        /// <summary>
        /// Declarations use the value "HideChildByName".
        /// </summary>
        public const string RecursivelyHideByName = "HideChildByName";

        public const string RequiredConfiguration = "RequiredConfiguration";

        public const string DisplayTextId = "DisplayTextId";
        public const string NameTextId = "NameTextId";
        public const string DescriptionTextId = "DescriptionTextId";

        public const string DescriptionUseFromParent = "DescriptionUseFromParent";
        /// <summary>
        /// Declarations use the value "DescriptionRecursiveOverrideByName".
        /// </summary>
        public const string DescriptionRecursiveOverride = "DescriptionRecursiveOverrideByName";
        
        public const string VisuFbAnalyzeNumVar = "VisuFbAnalyzeNumVar";
        public const string DisplayName = "DisplayName";
        public const string DisplayNameId = "DisplayNameId";
        public const string NoLocalization = "NoLocalization";
        public const string CreateArrayInfo = "CreateArrayInfo";
        public const string SortFlag = "SortFlag";
        public const string StyleTypes = "StyleTypes";
        public const string SetValueRange = "SetValueRange";
        public const string CheckSupportGradientFill = "CheckSupportGradientFill";

   		/// <summary>
        /// Visu element with this attribute will create another variable of LREAL data type
        /// whenever the variable for Visu element was set to LINT or ULINT data type.
        /// <para/>WARNING: If this fb is placed in VisuElems folder, it will cause for limiting tha variable types settable for this visu element.
        /// Such fb is recommended to be placed under another directory.
        /// </summary>
        public const string UseVariableForTextOutput = "UseVariableForTextOutput";

        /// <summary>
        /// if this visu element has been changed, the appeared configuration-ID can be compared with this value, to see if system check is neccessary, <para/>
        /// </summary>
        public const string ChecksumId = "ChecksumId";

        /// <summary>
        /// Visu element with this attribute will be definitely calculated checksum by its child which has non-negative checksummable value,<para/>
        /// even if this visu element has negative checksummable value in "visuconfigmapping.txt"
        /// </summary>
        public const string ChecksumIdChild = "ChecksumIdChild";

        /// <summary>
        /// Banner element with this attribute will generate scripts to show / hide forms depending on the value of user management
        /// </summary>
        public const string UserManagement = "UserManagement";

        public const string DisplayFrameReferencesConfiguration = "DisplayFrameReferencesConfiguration";

        public const string StyleDefaultValue = "StyleDefaultValue";
        public const string VariableWithConversion = "VariableWithConversion";

        //R3
        public const string ShowTransparencyNode = "ShowTransparencyNode";

		/// <summary>
		/// Being internal, this field is skipped by the public-only reflection pass. The name is
		/// registered only because the provider also lists "UseDefaultToggleTapVariable"
		/// explicitly.
		/// </summary>
		internal const string UseDefaultToggleTapVariable = "UseDefaultToggleTapVariable";

        public const string RefStandardInputDialogs = "RefStandardInputDialogs";

        public const string NoResizeOnValueChange = "NoResizeOnValueChange";

        public const string AddChildByName = "AddChildByName";
        public const string AddChildByAttribute = "AddChildByAttribute";

        public const string VisualElem_Rotatable = "VisualElem_Rotatable";

        //R4
        public const string CheckSupportRealPaintCommands = "CheckSupportRealPaintCommands";


		/// <summary>
		/// Protected constructor on an abstract class. The class serves only as a holder of
		/// constants.
		/// </summary>
		protected Attributes(){}

        /// <summary>
        /// Nested type, so its constants are not picked up by reflection over Attributes. The angle
        /// names are registered because they are listed separately.
        /// </summary>
        public static class NodeIdentificationAttributes
        {
            public const string AcceptsTextListEnum = "AcceptsTextListEnum";
            public const string StaticElementAngle = "StaticElementAngle";
            public const string StaticPolygonAngle = "StaticPolygonAngle";
        }
    }

    
}
