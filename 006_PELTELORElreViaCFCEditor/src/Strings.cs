/*
 * Gives the editor's user-visible texts as static properties, each of which looks up a resource
 * named exactly like itself in the resource set named below, loaded from this assembly. One
 * ResourceManager is created on first use and kept for all later lookups. Every property passes
 * Culture, so setting it switches all texts at once; while it is null, lookups follow the calling
 * thread's current UI culture. A property returns null when the found resource set has no entry of
 * that name.
 */
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// The texts of the CFC editor, from the resource set "PELTELOR.ElreVia.CFCEditor.Strings".
	/// </summary>
	internal class Strings
	{
		/// <summary>
		/// Null until ResourceManager is first read; after that it holds the one manager that every
		/// property shares.
		/// </summary>
		private static ResourceManager s_resourceManager;

		/// <summary>
		/// Built lazily, so no resources are touched until a text is first needed. The base name
		/// must match the embedded resource set's name exactly; otherwise the lookups below fail
		/// because the set cannot be found.
		/// </summary>
		internal static ResourceManager ResourceManager
		{
			get
			{
				// Only the first read creates the manager; every later read returns the stored one
				// unchanged.
				if (null == s_resourceManager)
					s_resourceManager = new ResourceManager("PELTELOR.ElreVia.CFCEditor.Strings", typeof(Strings).Assembly);
				return s_resourceManager;
			}
		}

		/// <summary>
		/// Null unless set, and passed to every lookup below. Null means the current UI culture. A
		/// culture without a given text falls back through its parent cultures to the neutral
		/// resources.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		/// <summary>
		/// The key string is the property's own name, and every property below follows this
		/// pattern. Renaming a property without renaming its resource entry, or the reverse, makes
		/// its lookup return null.
		/// </summary>
		internal static string CFCCommandCategory_Description
		{
			get { return ResourceManager.GetString("CFCCommandCategory_Description", Culture); }
		}

		internal static string CFCCommandCategory_Name
		{
			get { return ResourceManager.GetString("CFCCommandCategory_Name", Culture); }
		}

		internal static string AttributePinPresentationOrderInputs_Description
		{
			get { return ResourceManager.GetString("AttributePinPresentationOrderInputs_Description", Culture); }
		}

		internal static string AttributePinPresentationOrderOutputs_Description
		{
			get { return ResourceManager.GetString("AttributePinPresentationOrderOutputs_Description", Culture); }
		}

		internal static string ChangedSourceConnectionName
		{
			get { return ResourceManager.GetString("ChangedSourceConnectionName", Culture); }
		}

		internal static string CollisionsDetectedText
		{
			get { return ResourceManager.GetString("CollisionsDetectedText", Culture); }
		}

		internal static string EditParametersCommand_Description
		{
			get { return ResourceManager.GetString("EditParametersCommand_Description", Culture); }
		}

		internal static string EditParametersCommand_Name
		{
			get { return ResourceManager.GetString("EditParametersCommand_Name", Culture); }
		}

		internal static string EnterThePageDescriptionHere
		{
			get { return ResourceManager.GetString("EnterThePageDescriptionHere", Culture); }
		}

		internal static string EnterThePageNameHere
		{
			get { return ResourceManager.GetString("EnterThePageNameHere", Culture); }
		}

		internal static string EnterYourCommentHere
		{
			get { return ResourceManager.GetString("EnterYourCommentHere", Culture); }
		}

		internal static string ErrorCollisionInGroupMultiple
		{
			get { return ResourceManager.GetString("ErrorCollisionInGroupMultiple", Culture); }
		}

		internal static string ErrorCollisionInGroupSingle
		{
			get { return ResourceManager.GetString("ErrorCollisionInGroupSingle", Culture); }
		}

		internal static string Error_SignatureContainsReflectionAttribute
		{
			get { return ResourceManager.GetString("Error_SignatureContainsReflectionAttribute", Culture); }
		}

		internal static string POUEditorFactoryName
		{
			get { return ResourceManager.GetString("POUEditorFactoryName", Culture); }
		}

		internal static string POUEditorFactoryDescription
		{
			get { return ResourceManager.GetString("POUEditorFactoryDescription", Culture); }
		}

		internal static string ExplicitAdvancedRoutingInfoText
		{
			get { return ResourceManager.GetString("ExplicitAdvancedRoutingInfoText", Culture); }
		}

		/// <summary>
		/// The key keeps the property name letter for letter, so the entry in the resource set must
		/// be spelled the same way to be found.
		/// </summary>
		internal static string ExplictRoutingCommand_Name
		{
			get { return ResourceManager.GetString("ExplictRoutingCommand_Name", Culture); }
		}

		internal static string FillTheRoutingTableFirst_Text
		{
			get { return ResourceManager.GetString("FillTheRoutingTableFirst_Text", Culture); }
		}

		internal static string FlowValuesCannotBeForcedOrWritten
		{
			get { return ResourceManager.GetString("FlowValuesCannotBeForcedOrWritten", Culture); }
		}

		internal static string MoveDownCommand_Description
		{
			get { return ResourceManager.GetString("MoveDownCommand_Description", Culture); }
		}

		internal static string MoveDownCommand_Name
		{
			get { return ResourceManager.GetString("MoveDownCommand_Name", Culture); }
		}

		internal static string MoveUpCommand_Description
		{
			get { return ResourceManager.GetString("MoveUpCommand_Description", Culture); }
		}

		internal static string MoveUpCommand_Name
		{
			get { return ResourceManager.GetString("MoveUpCommand_Name", Culture); }
		}

		internal static string MultiplePagesSelected
		{
			get { return ResourceManager.GetString("MultiplePagesSelected", Culture); }
		}

		internal static string NoPageDescription
		{
			get { return ResourceManager.GetString("NoPageDescription", Culture); }
		}

		internal static string NoPageName
		{
			get { return ResourceManager.GetString("NoPageName", Culture); }
		}

		internal static string NoPageSelected
		{
			get { return ResourceManager.GetString("NoPageSelected", Culture); }
		}

		internal static string OptionEditor_Description
		{
			get { return ResourceManager.GetString("OptionEditor_Description", Culture); }
		}

		internal static string OptionEditor_Name
		{
			get { return ResourceManager.GetString("OptionEditor_Name", Culture); }
		}

		internal static string OrderByDataFlowCommand_Description
		{
			get { return ResourceManager.GetString("OrderByDataFlowCommand_Description", Culture); }
		}

		internal static string OrderByDataFlowCommand_Name
		{
			get { return ResourceManager.GetString("OrderByDataFlowCommand_Name", Culture); }
		}

		internal static string OrderByTopologyCommand_Description
		{
			get { return ResourceManager.GetString("OrderByTopologyCommand_Description", Culture); }
		}

		internal static string OrderByTopologyCommand_Name
		{
			get { return ResourceManager.GetString("OrderByTopologyCommand_Name", Culture); }
		}

		internal static string ParameterCategoryDescription
		{
			get { return ResourceManager.GetString("ParameterCategoryDescription", Culture); }
		}

		internal static string ParameterMaxDescription
		{
			get { return ResourceManager.GetString("ParameterMaxDescription", Culture); }
		}

		internal static string ParameterMinDescription
		{
			get { return ResourceManager.GetString("ParameterMinDescription", Culture); }
		}

		internal static string ParameterUnitDescription
		{
			get { return ResourceManager.GetString("ParameterUnitDescription", Culture); }
		}

		internal static string PromptAutoConnect
		{
			get { return ResourceManager.GetString("PromptAutoConnect", Culture); }
		}

		internal static string RemoveUnusedPinsCommand_Description
		{
			get { return ResourceManager.GetString("RemoveUnusedPinsCommand_Description", Culture); }
		}

		internal static string RemoveUnusedPinsCommand_Name
		{
			get { return ResourceManager.GetString("RemoveUnusedPinsCommand_Name", Culture); }
		}

		internal static string RemoveUnusedPinsForMultipleItems
		{
			get { return ResourceManager.GetString("RemoveUnusedPinsForMultipleItems", Culture); }
		}

		internal static string ResetPinsCommand_Description
		{
			get { return ResourceManager.GetString("ResetPinsCommand_Description", Culture); }
		}

		internal static string ResetPinsCommand_Name
		{
			get { return ResourceManager.GetString("ResetPinsCommand_Name", Culture); }
		}

		internal static string ResetPinsForMultipleItems
		{
			get { return ResourceManager.GetString("ResetPinsForMultipleItems", Culture); }
		}

		internal static string SendToBackCommand_Description
		{
			get { return ResourceManager.GetString("SendToBackCommand_Description", Culture); }
		}

		internal static string SendToBackCommand_Name
		{
			get { return ResourceManager.GetString("SendToBackCommand_Name", Culture); }
		}

		internal static string SendToFrontCommand_Description
		{
			get { return ResourceManager.GetString("SendToFrontCommand_Description", Culture); }
		}

		internal static string SendToFrontCommand_Name
		{
			get { return ResourceManager.GetString("SendToFrontCommand_Name", Culture); }
		}

		internal static string SetResetRefRefCommand_Description
		{
			get { return ResourceManager.GetString("SetResetRefRefCommand_Description", Culture); }
		}

		internal static string SetResetRefRefCommand_Name
		{
			get { return ResourceManager.GetString("SetResetRefRefCommand_Name", Culture); }
		}

		internal static string SetResetRefResetCommand_Description
		{
			get { return ResourceManager.GetString("SetResetRefResetCommand_Description", Culture); }
		}

		internal static string SetResetRefResetCommand_Name
		{
			get { return ResourceManager.GetString("SetResetRefResetCommand_Name", Culture); }
		}

		internal static string SetResetRefSetCommand_Description
		{
			get { return ResourceManager.GetString("SetResetRefSetCommand_Description", Culture); }
		}

		internal static string SetResetRefSetCommand_Name
		{
			get { return ResourceManager.GetString("SetResetRefSetCommand_Name", Culture); }
		}

		internal static string ShowNextCollisionText
		{
			get { return ResourceManager.GetString("ShowNextCollisionText", Culture); }
		}

		/// <summary>
		/// Like every property here, it reads from the manager on each access and keeps no copy, so
		/// a change of Culture applies on the next read.
		/// </summary>
		internal static string WrongFont
		{
			get { return ResourceManager.GetString("WrongFont", Culture); }
		}
	}
}
