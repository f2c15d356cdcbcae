/*
 * Builds the attribute model of SFC elements in three parts: four categories form a two-level
 * tree, fourteen attribute descriptions each point into that tree, and CreateAttributes builds the
 * list of value-carrying attributes for a given element type. The parts are tied together only by
 * the shared static guids, so an attribute created for an element is matched to its description
 * through AttributeId and Id, and a description is matched to its category through ParentCategory.
 * Enum-valued attributes reuse a template from the generic value factory when one exists under
 * their template guid, and otherwise build a new one. All display texts come from the Strings
 * resource table, under keys put together from the token constants.
 */
using System;
using PELTELOR.ElreVia.SFCObject;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// SFCAttributeFactory.
	/// </summary>
	[TypeGuid("{11E03A9D-FC7B-4112-850C-AE33FB04A2B4}")]
	public class SFCAttributeFactory: ISFCAttributeFactory, ISFCLocalizer
	{


		/// <summary>
		/// Built once, on the first CreateAttributes call for a type that receives SYMBOL, and then
		/// kept in this static field for the life of the process. It maps each display identifier
		/// of the SYMBOL template to its resource text under the key "EnumValue.Symbol." plus that
		/// identifier.
		/// </summary>
		private static System.Collections.Specialized.StringDictionary 
			_localizationSymbol = null;

		/// <summary>
		/// Same scheme as the SYMBOL table, filled from "EnumValue.Monitoring." keys the first time
		/// a transition type is processed.
		/// </summary>
		private static System.Collections.Specialized.StringDictionary 
			_localizationMonitoring = null;

		#region Identifiers

		#region Categories

		/// <summary>
		/// Identifier for the category COMMON
		/// </summary>
		public static readonly Guid GUID_CATEGORY_COMMON =
			new Guid("{6F37AE05-4D8F-4ddc-9E69-C0E6BD6962C2}");

		/// <summary>
		/// Identifier for the category SPECIFIC
		/// </summary>
		public static readonly Guid GUID_CATEGORY_SPECIFIC =
			new Guid("{1C5C6E05-2BB7-4258-BCEE-FD16A540C63C}");

		/// <summary>
		/// Identifier for the category TIMES
		/// </summary>
		public static readonly Guid GUID_CATEGORY_TIMES =
			new Guid("{D336BA06-8A67-4e6b-9697-50F83BA6BDDE}");

		/// <summary>
		/// Identifier for the category ACTIONS
		/// </summary>
		public static readonly Guid GUID_CATEGORY_ACTIONS =
			new Guid("{20F0FC67-978D-438b-979F-EEF294F34EE4}");
		#endregion

		#region Attributes
		/// <summary>
		/// Identifier for the common attribute NAME
		/// </summary>
		public static readonly Guid GUID_ATTRIBUTE_NAME =
			new Guid("{38391C6D-6D4A-42f8-8EE7-9F45E5ADAFA8}");

		/// <summary>
		/// Identifier for the common attribute COMMENT
		/// </summary>
		public static readonly Guid GUID_ATTRIBUTE_COMMENT = 
			new Guid("{7D894980-AEEA-405c-A0F6-E2B26429C58F}");

		/// <summary>
		/// Identifier for the common attribute EXCLUDE
		/// </summary>
		public static readonly Guid GUID_ATTRIBUTE_EXCLUDE =
			new Guid("{01580B27-6378-448b-8ECB-0E4B795B58D6}");

		/// <summary>
		/// Identifier for the common attribute SYMBOL
		/// </summary>
		public static readonly Guid GUID_ATTRIBUTE_SYMBOL =
			new Guid("{BC882C11-1E91-4dd8-A6B8-2075724ED18B}");

		/// <summary>
		/// Identifier for the common attribute QUALIFIER
		/// </summary>
		public static readonly Guid GUID_ATTRIBUTE_QUALIFIER =
			new Guid("{E174FC0D-80B0-4a9e-A530-CA239C249A50}");

		/// <summary>
		/// Identifier for the common attribute INITSTEP
		/// </summary>
		public static readonly Guid GUID_ATTRIBUTE_INITSTEP =
			new Guid("{6844A48E-46C2-4cc8-A185-A478F3B99CC0}");

		/// <summary>
		/// Identifier for the common attribute PARALLEL
		/// </summary>
		public static readonly Guid GUID_ATTRIBUTE_PARALLEL =
			new Guid("{23BDAA98-72EC-41f7-817B-9DEDE5697086}");

		/// <summary>
		/// Identifier for the common attribute MINTIME
		/// </summary>
		public static readonly Guid GUID_ATTRIBUTE_MINTIME =
			new Guid("{CACF1A68-236E-47c2-B7B1-1CF9199718CB}");

		/// <summary>
		/// Identifier for the common attribute MAXTIME
		/// </summary>
		public static readonly Guid GUID_ATTRIBUTE_MAXTIME =
			new Guid("{B693554C-1B01-4a8d-AFDE-9E3A46F7465D}");

		/// <summary>
		/// Identifier for the common attribute MAINACTION
		/// </summary>
		public static readonly Guid GUID_ATTRIBUTE_MAINACTION =
			new Guid("{700A583F-B4D4-43e4-8C14-629C7CD3BEC8}");

		/// <summary>
		/// Identifier for the common attribute ENTRYACTION
		/// </summary>
		public static readonly Guid GUID_ATTRIBUTE_ENTRYACTION =
			new Guid("{A6B08BD8-B696-47e3-9CBF-7408B61C9FF8}");

		/// <summary>
		/// Identifier for the common attribute EXITACTION
		/// </summary>
		public static readonly Guid GUID_ATTRIBUTE_EXITACTION =
			new Guid("{A2621E18-7DE3-4ea6-AE6D-89E9E0B7BEFD}");

		/// <summary>
		/// Identifier for the common attribute DUPLICATION
		/// </summary>
		public static readonly Guid GUID_ATTRIBUTE_DUPLICATION =
			new Guid("{62E1754B-7629-4E63-9CEC-10AE0C536F1F}");

		/// <summary>
		/// Identifier for the common attribute MONITORING
		/// </summary>
		public static readonly Guid GUID_ATTRIBUTE_MONITORING =
			new Guid("{8294DF19-5962-4DEE-A874-1051DABB0E3E}");

		#endregion

		#region ValueTemplates
		/// <summary>
		/// The enum value template of the attribute SYMBOL.
		/// </summary>
		public static readonly Guid GUID_ENUMTEMPLATE_SYMBOL = 
			new Guid("{79A4FDD5-C859-4de4-AA8D-C03372C880C2}");

		/// <summary>
		/// The enum value template of the attribute DUPLICATION.
		/// </summary>
		public static readonly Guid GUID_ENUMTEMPLATE_DUPLICATION =
			new Guid("{9DFC4417-2275-46E9-83E1-AE0366813CC3}");

		/// <summary>
		/// The enum value template of the attribute MONITORING.
		/// </summary>
		public static readonly Guid GUID_ENUMTEMPLATE_MONITORING =
			new Guid("{6ECFF51C-9B8F-4338-AAB0-67C2B31B07E9}");
		#endregion

		#endregion

		#region Resource Tokens
		/// <summary>
		/// Token for categories in the language file.
		/// </summary>
		public static readonly string TOKEN_CATEGORY = "Category";
		/// <summary>
		/// Token for attributes in the language file.
		/// </summary>
		public static readonly string TOKEN_ATTRIBUTE = "Attribute";
		/// <summary>
		/// Token for titles in the language file.
		/// </summary>
		public static readonly string TOKEN_TITLE = "Title";
		/// <summary>
		/// Token for descriptions in the language file.
		/// </summary>
		public static readonly string TOKEN_DESCRIPTION = "Description";
		#endregion

		#region Methods

		#region ISFCAttributeFactory
		/// <summary>
		/// Create objects of the interface ISFCAttributeCategory.
		/// </summary>
		public ISFCAttributeCategory[] CreateCategories()
		{
			// Common and Specific are roots, while Times and Actions sit under Specific, so this
			// array lists parent categories before their children.
			return new ISFCAttributeCategory[] { 
				CreateCommonCategory(), 
				CreateSpecificCategory(),
				CreateTimesCategory(), 
				CreateActionsCategory() }; 
		}

		/// <summary>
		/// Create objects of the interface ISFCAttributeDescription
		/// </summary>
		public ISFCAttributeDescription[] CreateAttributeDescriptions()
		{
			// Fourteen descriptions, one for each attribute guid. Their order differs from the
			// order in which CreateAttributes adds values, so descriptions and attributes line up
			// only by Id, not by index.
			return new ISFCAttributeDescription[] {
				CreateNameAttribute(),
				CreateCommentAttribute(),
				CreateExcludeAttribute(),
				CreateSymbolAttribute(),
				CreateQualifierAttribute(),
				CreateInitStepAttribute(),
				CreateParallelAttribute(),
				CreateMinTimeAttribute(),
				CreateMaxTimeAttribute(),
				CreateDuplicationAttribute(),
				CreateMonitoringAttribute(),
				CreateMainActionAttribute(),
				CreateEntryActionAttribute(), 
				CreateExitActionAttribute()
			};
		}

		/// <summary>
		/// Create attributes of the interface ISFCAttribute
		/// </summary>
		/// <returns>ISFCAttribute</returns>
		public ISFCAttribute[] CreateAttributes(Type type)
		{
			#region Internals

			// Stays null when nothing is added, so a type that is not an ISFCElement yields null
			// rather than an empty array.
			ISFCAttribute[] attributes = null;

			LList<ISFCAttribute> list = new LList<ISFCAttribute>();

			// Worked example for types implementing only one of these interfaces. A step ends with
			// 11 attributes: NAME, COMMENT, EXCLUDE, SYMBOL, INITSTEP, DUPLICATION, MINTIME,
			// MAXTIME, MAINACTION, ENTRYACTION, EXITACTION. A transition gets 6: the three common
			// ones, SYMBOL, DUPLICATION, MONITORING. An action association gets 5: the common
			// ones, SYMBOL, QUALIFIER. A branch gets 4: the common ones and PARALLEL.
			if (typeof(ISFCElement).IsAssignableFrom(type))
			{
				// One value factory serves every attribute built in this call, and it is also
				// where the enum templates are looked up.
				IGenericValueFactory genVF = APEnvironment.CreateGenericValueFactory();

				// Create the common attributes.
				SFCAttribute attribute;

				// Every SFC element gets NAME, COMMENT and EXCLUDE first. NAME and COMMENT hold
				// strings and get no default here.
				attribute = new SFCAttribute(); 
				attribute.AttributeId =	GUID_ATTRIBUTE_NAME; 
				attribute.Value = genVF.CreateString(); 
				list.Add(attribute);

				attribute = new SFCAttribute();
				attribute.AttributeId = GUID_ATTRIBUTE_COMMENT;
				attribute.Value = genVF.CreateString();
				list.Add(attribute);

				attribute = new SFCAttribute();
				attribute.AttributeId = GUID_ATTRIBUTE_EXCLUDE;
				attribute.Value = genVF.CreateBool();
				// Boolean defaults are the text "FALSE". Copying Default into Value makes a new
				// attribute start out at its default.
				attribute.Value.Default = "FALSE";
				attribute.Value.Value = attribute.Value.Default;
				list.Add(attribute);

				// Create the specific attribute SYMBOL.
				if (typeof(ISFCStep).IsAssignableFrom(type) 
					|| typeof(ISFCActionAssociation).IsAssignableFrom(type) 
					|| typeof(ISFCTransition).IsAssignableFrom(type))
				{
					attribute = new SFCAttribute();
					attribute.AttributeId = GUID_ATTRIBUTE_SYMBOL;

					// The template is looked up by its guid. A new one is built only when the
					// lookup gives no IEnumValueTemplate.
					IEnumValueTemplate template
						= genVF.GetEnumValueTemplate(GUID_ENUMTEMPLATE_SYMBOL) as IEnumValueTemplate;
					
					if (template == null)
					{
						template
							= genVF.CreateTemplate(typeof(IEnumValueTemplate)) as IEnumValueTemplate;

						// INT base type with case-insensitive identifiers and five entries valued
						// 0 to 4.
						template.BaseType = "INT";
						template.TemplateGuid = GUID_ENUMTEMPLATE_SYMBOL;
						template.CaseSensitive = false;

						// The entry with value 0 is "Unspecified"; the attribute's default set
						// further down is the string "0".
						template.Add("Unspecified", 0L, null);
						template.Add("None", 1L, null);
						template.Add("Read", 2L, null );
						template.Add("Write", 3L, null );
						template.Add("ReadWrite", 4L, null );
					}

					// The table is filled from whichever template is at hand on the first call;
					// later calls reuse it without reading that template's identifiers again.
					if (_localizationSymbol == null)
					{
						_localizationSymbol = new System.Collections.Specialized.StringDictionary();
						for (int i = 0; i < template.Count; i++)
						{
							// The display identifier serves both as the dictionary key and as the
							// suffix of the resource key, so "Read" looks up
							// "EnumValue.Symbol.Read".
							string id = template.GetDisplayIdentifierAt(i);
							_localizationSymbol.Add(id,
								Strings.GetString(
									"EnumValue.Symbol." + id ));
						}
					}
					// Assigned on every call, so a template found through the factory also carries
					// the same static table.
					template.LocalizationTable = _localizationSymbol ; 

					IEnumValue enumValue = genVF.Create(template);

					attribute.Value = enumValue;
					// Default is the string "0", and the value is then set to it, just as for the
					// boolean attributes.
					attribute.Value.Default = "0";
					attribute.Value.Value = attribute.Value.Default;

					list.Add(attribute);
				}

				// Create the specific attribute INITSTEP.
				if (typeof(ISFCStep).IsAssignableFrom(type))
				{
					attribute = new SFCAttribute();
					attribute.AttributeId = GUID_ATTRIBUTE_INITSTEP;
					attribute.Value = genVF.CreateBool();
					attribute.Value.Default = "FALSE";
					attribute.Value.Value = attribute.Value.Default;

					list.Add(attribute);
				}

				// Create the specific attribute DUPLICATION.
				if (typeof(ISFCStep).IsAssignableFrom(type) || typeof(ISFCTransition).IsAssignableFrom(type))
				{
					attribute = new SFCAttribute();
					attribute.AttributeId = GUID_ATTRIBUTE_DUPLICATION;
					attribute.Value = genVF.CreateBool();
					attribute.Value.Default = "FALSE";
					attribute.Value.Value = attribute.Value.Default;

					list.Add(attribute);
				}

                // Create the specific attribute MONITORING.
				if (typeof(ISFCTransition).IsAssignableFrom(type))
				{
					attribute = new SFCAttribute();
					attribute.AttributeId = GUID_ATTRIBUTE_MONITORING;

					IEnumValueTemplate template
						= genVF.GetEnumValueTemplate(GUID_ENUMTEMPLATE_MONITORING) as IEnumValueTemplate;
					
					// Same lookup-or-build pattern as SYMBOL, here with three entries: None,
					// Variable and Call, valued 0 to 2.
					if (template == null)
					{
						template
							= genVF.CreateTemplate(typeof(IEnumValueTemplate)) as IEnumValueTemplate;

						template.BaseType = "INT";
						template.TemplateGuid = GUID_ENUMTEMPLATE_MONITORING;
						template.CaseSensitive = false;

						template.Add("None", 0L, null);
						template.Add("Variable", 1L, null);
						template.Add("Call", 2L, null );
					}

					if (_localizationMonitoring == null)
					{
						_localizationMonitoring = new System.Collections.Specialized.StringDictionary();
						for (int i = 0; i < template.Count; i++)
						{
							string id = template.GetDisplayIdentifierAt(i);
							_localizationMonitoring.Add(id,
								Strings.GetString("EnumValue.Monitoring." + id ));
						}
					}
					// Reassigned on each call for the same reason as the SYMBOL table.
					template.LocalizationTable = _localizationMonitoring  ; 
					
					IEnumValue enumValue = genVF.Create(template);
										
					attribute.Value = enumValue;
					// String "0" again; the entry with value 0 in this template is "None".
					attribute.Value.Default = "0";
					attribute.Value.Value = attribute.Value.Default;

					list.Add(attribute);
				}

				// Step, branch and action association form an else chain, so a type that is, for
				// example, both a step and a branch gets only the step attributes and no PARALLEL.
				if (typeof(ISFCStep).IsAssignableFrom(type))
				{
					// Create the specific attributes for a step.
					attribute = new SFCAttribute();
					// The two times and the three action names are plain strings with no default,
					// so they start at whatever CreateString yields.
					attribute.AttributeId = GUID_ATTRIBUTE_MINTIME;
					attribute.Value = genVF.CreateString();
					list.Add(attribute);

					attribute = new SFCAttribute();
					attribute.AttributeId = GUID_ATTRIBUTE_MAXTIME;
					attribute.Value = genVF.CreateString();
					list.Add(attribute);

					attribute = new SFCAttribute();
					attribute.AttributeId = GUID_ATTRIBUTE_MAINACTION;
					attribute.Value = genVF.CreateString();
					list.Add(attribute);

					attribute = new SFCAttribute();
					attribute.AttributeId = GUID_ATTRIBUTE_ENTRYACTION;
					attribute.Value = genVF.CreateString();
					list.Add(attribute);

					attribute = new SFCAttribute();
					attribute.AttributeId = GUID_ATTRIBUTE_EXITACTION;
					attribute.Value = genVF.CreateString();
					list.Add(attribute);
				}
				else
                    if (typeof(ISFCBranch).IsAssignableFrom(type))
				{
					// Create the specific attribute PARALLEL.
					attribute = new SFCAttribute();
					// PARALLEL is a boolean defaulting to "FALSE", and only branches receive it.
					attribute.AttributeId = GUID_ATTRIBUTE_PARALLEL;
					attribute.Value = genVF.CreateBool();
					attribute.Value.Default = "FALSE";
					attribute.Value.Value = attribute.Value.Default;

					list.Add(attribute);
				}
				else
					if (typeof(ISFCActionAssociation).IsAssignableFrom(type))
				{
					// Create the specific attribute QUALIFIER.
					attribute = new SFCAttribute();
					// QUALIFIER is stored as a plain string, not through an enum template.
					attribute.AttributeId = GUID_ATTRIBUTE_QUALIFIER;
					attribute.Value = genVF.CreateString();
					list.Add(attribute);
				}
			}

			// Converts only a non-empty list, which keeps the null result for non-element types.
			if (list.Count > 0)
			{
				attributes = list.ToArray();
			}

			return attributes;

			#endregion
		}
		#region ISFCLocalizer members
		/// <summary>
		/// Returns a string of the currently set locale for the specified ID.
		/// </summary>
		/// <param name="id">The identifier for this resource.</param>
		/// <returns>The resource string or the ID, if a string does not exist for
		/// the current locale.</returns>
		public string GetLocalizedString(string id)
		{
			// Reads from the same resource table that the category and attribute descriptions use.
			return Strings.GetString(id);
		}
		#endregion
		#endregion

		/// <summary>
		/// TypeGuid.
		/// </summary>
		public static System.Guid TypeGuid
		{
			get
			{
				TypeGuidAttribute ta;
				// Reads the TypeGuidAttribute on this class by reflection each time the property
				// is read. Index 0 exists because the attribute is declared on the class itself.
				ta = (TypeGuidAttribute)(typeof(SFCAttributeFactory).GetCustomAttributes(typeof(TypeGuidAttribute),
					false)[0]);
				return ta.Guid;
			}
		}
		#endregion

		#region Private methods

		#region Creation of categories
		private SFCAttributeCategory 
			CreateCommonCategory()
		{
			SFCAttributeCategory category = new SFCAttributeCategory();

			category.Id = GUID_CATEGORY_COMMON;
			category.Identifier = "Common";
			// Key example: "Category.Common.Description".
			category.Description
				= Strings.GetString(TOKEN_CATEGORY + ".Common." + TOKEN_DESCRIPTION);
			// Guid.Empty marks a top-level category. Common and Specific are the two such roots.
			category.ParentCategory = Guid.Empty;
			// Every category points back to this factory through the same type guid.
			category.Factory = SFCAttributeFactory.TypeGuid;

			return category;
		}

		private SFCAttributeCategory 
			CreateSpecificCategory()
		{
			SFCAttributeCategory category = new SFCAttributeCategory();

			category.Id = GUID_CATEGORY_SPECIFIC;
			category.Identifier = "Specific";
			category.Description
				= Strings.GetString(TOKEN_CATEGORY + ".Specific." + TOKEN_DESCRIPTION);
			category.ParentCategory = Guid.Empty;
			category.Factory = SFCAttributeFactory.TypeGuid;

			return category;
		}

		private SFCAttributeCategory 
			CreateTimesCategory()
		{
			SFCAttributeCategory category = new SFCAttributeCategory();

			category.Id = GUID_CATEGORY_TIMES;
			category.Identifier = "Times";
			category.Description
				= Strings.GetString(TOKEN_CATEGORY + ".Times." + TOKEN_DESCRIPTION);
			// Times is nested under Specific. The MINTIME and MAXTIME descriptions point to it.
			category.ParentCategory = GUID_CATEGORY_SPECIFIC;
			category.Factory = SFCAttributeFactory.TypeGuid;

			return category;
		}

		private SFCAttributeCategory
			CreateActionsCategory()
		{
			SFCAttributeCategory category = new SFCAttributeCategory();

			category.Id = GUID_CATEGORY_ACTIONS;
			category.Identifier = "Actions";
			category.Description
				= Strings.GetString(TOKEN_CATEGORY + ".Actions." + TOKEN_DESCRIPTION);
			// Actions is nested under Specific. The MAINACTION, ENTRYACTION and EXITACTION
			// descriptions point to it.
			category.ParentCategory = GUID_CATEGORY_SPECIFIC;
			category.Factory = SFCAttributeFactory.TypeGuid;

			return category; 
		}
		#endregion

		#region Creation of descriptions

		private SFCAttributeDescription CreateInitStepAttribute()
		{
			SFCAttributeDescription desc = new SFCAttributeDescription();

			desc.Id = GUID_ATTRIBUTE_INITSTEP;
			// INITSTEP sits in Specific. Values for it are created only for step types.
			desc.ParentCategory = GUID_CATEGORY_SPECIFIC;
			desc.Identifier = "InitStep";
			// Key example: "Attribute.InitStep.Description".
			desc.Description
				= Strings.GetString(TOKEN_ATTRIBUTE + ".InitStep." + TOKEN_DESCRIPTION);
			desc.Hidden = false;
			desc.ReadOnly = false;
			desc.EditorVisibilityHint = false;
			desc.MultiLineEdit = false;

			return desc;
		}

		private SFCAttributeDescription CreateDuplicationAttribute()
		{
			SFCAttributeDescription desc = new SFCAttributeDescription();

			desc.Id = GUID_ATTRIBUTE_DUPLICATION;
			// Filed under Specific, while values are created for both steps and transitions.
			desc.ParentCategory = GUID_CATEGORY_SPECIFIC;
			desc.Identifier = "Duplication";
			desc.Description
				= Strings.GetString(TOKEN_ATTRIBUTE + ".Duplication." + TOKEN_DESCRIPTION);
			desc.Hidden = false;
			desc.ReadOnly = false;
			desc.EditorVisibilityHint = false;
			desc.MultiLineEdit = false;

			return desc;
		}

		private SFCAttributeDescription CreateMonitoringAttribute()
		{
			SFCAttributeDescription desc = new SFCAttributeDescription();

			desc.Id = GUID_ATTRIBUTE_MONITORING;
			// Filed under Specific. Values for it are created only for transitions.
			desc.ParentCategory = GUID_CATEGORY_SPECIFIC;
			desc.Identifier = "Monitoring";
			desc.Description
				= Strings.GetString(TOKEN_ATTRIBUTE + ".Monitoring." + TOKEN_DESCRIPTION);
			desc.Hidden = false;
			desc.ReadOnly = false;
			desc.EditorVisibilityHint = false;
			desc.MultiLineEdit = false;

			return desc;
		}

		private SFCAttributeDescription CreateNameAttribute()
		{
			SFCAttributeDescription desc = new SFCAttributeDescription();

			desc.Id = GUID_ATTRIBUTE_NAME;
			// NAME, COMMENT, EXCLUDE and SYMBOL are the descriptions under the Common category.
			desc.ParentCategory = GUID_CATEGORY_COMMON;
			desc.Identifier = "Name";
			desc.Description
				= Strings.GetString(TOKEN_ATTRIBUTE + ".Name." + TOKEN_DESCRIPTION);
			desc.Hidden = false;
			desc.ReadOnly = false;
			desc.EditorVisibilityHint = false;
			desc.MultiLineEdit = false;

			return desc;
		}

		private SFCAttributeDescription CreateCommentAttribute()
		{
			SFCAttributeDescription desc = new SFCAttributeDescription();

			desc.Id = GUID_ATTRIBUTE_COMMENT;
			desc.ParentCategory = GUID_CATEGORY_COMMON;
			desc.Identifier = "Comment";
			desc.Description
				= Strings.GetString(TOKEN_ATTRIBUTE + ".Comment." + TOKEN_DESCRIPTION);
			desc.Hidden = false;
			desc.ReadOnly = false;
			// COMMENT is the only description with MultiLineEdit set, and one of the few with
			// EditorVisibilityHint true.
			desc.EditorVisibilityHint = true;
			desc.MultiLineEdit = true;

			return desc;
		}

		private SFCAttributeDescription CreateExcludeAttribute()
		{
			SFCAttributeDescription desc = new SFCAttributeDescription();

			desc.Id = GUID_ATTRIBUTE_EXCLUDE;
			desc.ParentCategory = GUID_CATEGORY_COMMON;
			desc.Identifier = "Exclude";
			desc.Description
				= Strings.GetString(TOKEN_ATTRIBUTE + ".Exclude." + TOKEN_DESCRIPTION);
			// EXCLUDE is the only hidden description, even though every element still receives a
			// value for it.
			desc.Hidden = true;
			desc.ReadOnly = false;
			desc.EditorVisibilityHint = false;
			desc.MultiLineEdit = false;

			return desc;
		}

		private SFCAttributeDescription CreateSymbolAttribute()
		{
			SFCAttributeDescription desc = new SFCAttributeDescription();

			desc.Id = GUID_ATTRIBUTE_SYMBOL;
			desc.ParentCategory = GUID_CATEGORY_COMMON;
			desc.Identifier = "Symbol";
			desc.Description
				= Strings.GetString(TOKEN_ATTRIBUTE + ".Symbol." + TOKEN_DESCRIPTION);
			desc.Hidden = false;
			desc.ReadOnly = false;
			// EditorVisibilityHint is true for SYMBOL, COMMENT, the two times and the three
			// actions, and false for all the others.
			desc.EditorVisibilityHint = true;
			desc.MultiLineEdit = false;

			return desc;
		}

		private SFCAttributeDescription CreateQualifierAttribute()
		{
			SFCAttributeDescription desc = new SFCAttributeDescription();

			desc.Id = GUID_ATTRIBUTE_QUALIFIER;
			// QUALIFIER is filed under Specific, while values for it are created only for action
			// associations.
			desc.ParentCategory = GUID_CATEGORY_SPECIFIC;
			desc.Identifier = "Qualifier";
			desc.Description
				= Strings.GetString(TOKEN_ATTRIBUTE + ".Qualifier." + TOKEN_DESCRIPTION);
			desc.Hidden = false;
			desc.ReadOnly = false;
			desc.EditorVisibilityHint = false;
			desc.MultiLineEdit = false;

			return desc;
		}

		private SFCAttributeDescription CreateParallelAttribute()
		{
			SFCAttributeDescription desc = new SFCAttributeDescription();

			desc.Id = GUID_ATTRIBUTE_PARALLEL;
			// Filed under Specific. Values for it are created only for branch types that are not
			// steps.
			desc.ParentCategory = GUID_CATEGORY_SPECIFIC;
			desc.Identifier = "Parallel";
			desc.Description
				= Strings.GetString(TOKEN_ATTRIBUTE + ".Parallel." + TOKEN_DESCRIPTION);
			desc.Hidden = false;
			desc.ReadOnly = false;
			desc.EditorVisibilityHint = false;
			desc.MultiLineEdit = false;

			return desc;
		}

		private SFCAttributeDescription CreateMinTimeAttribute()
		{
			SFCAttributeDescription desc = new SFCAttributeDescription();

			desc.Id = GUID_ATTRIBUTE_MINTIME;
			// MINTIME and MAXTIME are the only descriptions filed under Times.
			desc.ParentCategory = GUID_CATEGORY_TIMES;
			desc.Identifier = "MinTime";
			desc.Description
				= Strings.GetString(TOKEN_ATTRIBUTE + ".MinTime." + TOKEN_DESCRIPTION);
			desc.Hidden = false;
			desc.ReadOnly = false;
			desc.EditorVisibilityHint = true;
			desc.MultiLineEdit = false;

			return desc;
		}

		private SFCAttributeDescription CreateMaxTimeAttribute()
		{
			SFCAttributeDescription desc = new SFCAttributeDescription();

			desc.Id = GUID_ATTRIBUTE_MAXTIME;
			desc.ParentCategory = GUID_CATEGORY_TIMES;
			desc.Identifier = "MaxTime";
			desc.Description
				= Strings.GetString(TOKEN_ATTRIBUTE + ".MaxTime." + TOKEN_DESCRIPTION);
			desc.Hidden = false;
			desc.ReadOnly = false;
			desc.EditorVisibilityHint = true;
			desc.MultiLineEdit = false;

			return desc;
		}

		private SFCAttributeDescription CreateMainActionAttribute()
		{
			SFCAttributeDescription desc = new SFCAttributeDescription();

			desc.Id = GUID_ATTRIBUTE_MAINACTION;
			// MAINACTION, ENTRYACTION and EXITACTION are the only descriptions filed under
			// Actions.
			desc.ParentCategory = GUID_CATEGORY_ACTIONS;
			desc.Identifier = "MainAction";
			desc.Description
				= Strings.GetString(TOKEN_ATTRIBUTE + ".MainAction." + TOKEN_DESCRIPTION);
			desc.Hidden = false;
			desc.ReadOnly = false;
			desc.EditorVisibilityHint = true;
			desc.MultiLineEdit = false;

			return desc;
		}

		private SFCAttributeDescription CreateEntryActionAttribute()
		{
			SFCAttributeDescription desc = new SFCAttributeDescription();

			desc.Id = GUID_ATTRIBUTE_ENTRYACTION;
			desc.ParentCategory = GUID_CATEGORY_ACTIONS;
			desc.Identifier = "EntryAction";
			desc.Description
				= Strings.GetString(TOKEN_ATTRIBUTE + ".EntryAction." + TOKEN_DESCRIPTION);
			desc.Hidden = false;
			desc.ReadOnly = false;
			desc.EditorVisibilityHint = true;
			desc.MultiLineEdit = false;

			return desc;
		}

		private SFCAttributeDescription CreateExitActionAttribute()
		{
			SFCAttributeDescription desc = new SFCAttributeDescription();

			desc.Id = GUID_ATTRIBUTE_EXITACTION;
			desc.ParentCategory = GUID_CATEGORY_ACTIONS;
			desc.Identifier = "ExitAction";
			desc.Description
				= Strings.GetString(TOKEN_ATTRIBUTE + ".ExitAction." + TOKEN_DESCRIPTION);
			desc.Hidden = false;
			desc.ReadOnly = false;
			desc.EditorVisibilityHint = true;
			desc.MultiLineEdit = false;

			return desc;
		}
		#endregion

		#endregion
	}
}
