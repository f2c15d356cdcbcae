/*
 * Declares one read-only string per library element in a single interface, so an implementer
 * supplies every identifier and callers fetch them by property instead of repeating literals. The
 * properties cover interface names, class and type names, global objects and version checks.
 * Nothing here fixes the string values or how they are formatted.
 */
namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// Offers all available Library identifiers in one interface
	/// </summary>
	public interface ILibraryIdentifiers
	{
		/// <summary>
		/// These first six properties follow the interface names, starting with the recipe manager.
		/// </summary>
		string IRecipeManager { get; }
		string IRecipeFactory { get; }
		string IRecipe { get; }
		string IRecipeDefinition { get; }
		string IRecipeSelection { get; }
		string IPersistentRecipeHelper { get; }
		string RecipeManager { get; }
		string RecipeCollection { get; }
		string RecipeDescription { get; }
		string RecipeVariableDescription { get; }
		string RecipeDefinition { get; }
		string RecipeRemoteVariable { get; }
		string RecipeRemoteVariables { get; }
		string RecipeDoDataServerExchange { get; }
		string TxtManyFilesPersistantRecipeHelper { get; }
		string BinaryManyFilesPersistantRecipeHelper { get; }
		string RecipeDataValue { get; }
		string IEC_DataType { get; }
		string Visu_RecipeCommands { get; }
		string RecipePStrnCpy { get; }
		string G_RecipeFactory { get; }
		string G_RecipeManager { get; }
		string G_RecipeManagerHelp { get; }
		string G_RecipeManagerDataServerReference { get; }
		string G_RecipeStore { get; }
		string G_RecipeManCommandsHelp { get; }
		/// <summary>
		/// Each version property is its own identifier string; the interface gives no ordering or
		/// comparison between them.
		/// </summary>
		string RecipeManager_Version_AtLeast_3_2_0_0 { get; }
		string RecipeManager_Version_AtLeast_3_2_0_1 { get; }
		string RecipeManager_Version_AtLeast_3_2_0_2 { get; }
		string RecipeManager_Version_AtLeast_3_3_0_0 { get; }
		string RecipeManager_Version_AtLeast_3_3_0_10 { get; }
		string RecipeManager_Version_AtLeast_3_3_0_20 { get; }
		string RecipeManager_Version_AtLeast_3_5_5 { get; }
		string RecipeManager_Version_AtLeast_3_5_9 { get; }
	}
}
