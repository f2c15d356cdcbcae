/*
 * Gives the recipe manager objects their localized texts. Each static property looks up the
 * resource key of its own name through one ResourceManager, which is created on first use, and
 * passes the culture held in Culture. Setting Culture changes the language of every later lookup,
 * while texts already read keep the language they were read in.
 */
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// The texts of the recipe manager objects, from the resource set "PELTELOR.ElreVia.RecipeManObject.Strings".
	/// </summary>
	internal class Strings
	{
		/// <summary>
		/// Stays null until the ResourceManager getter first runs, and from then on every lookup
		/// shares this one instance.
		/// </summary>
		private static ResourceManager s_resourceManager;

		internal static ResourceManager ResourceManager
		{
			get
			{
				// Created on first access only, from the resources embedded in the assembly that
				// holds this class; later calls return the same instance.
				if (null == s_resourceManager)
					s_resourceManager = new ResourceManager("PELTELOR.ElreVia.RecipeManObject.Strings", typeof(Strings).Assembly);
				return s_resourceManager;
			}
		}

		/// <summary>
		/// Passed to every lookup. While it is null, ResourceManager.GetString falls back to the
		/// current UI culture of the calling thread, so the texts follow the user interface
		/// language.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		internal static string BinaryFileFormat_DownloadInformationRequired_Error
		{
			// Every getter follows this pattern: the key is the property's own name, and a key the
			// resource set lacks gives null rather than an exception, so a renamed key shows up
			// only as missing text.
			get { return ResourceManager.GetString("BinaryFileFormat_DownloadInformationRequired_Error", Culture); }
		}

		internal static string Comment
		{
			get { return ResourceManager.GetString("Comment", Culture); }
		}

		internal static string Continue_Prompt
		{
			get { return ResourceManager.GetString("Continue_Prompt", Culture); }
		}

		internal static string CouldNotParse_Error
		{
			get { return ResourceManager.GetString("CouldNotParse_Error", Culture); }
		}

		internal static string DerivingDefaultInitValueFailed
		{
			get { return ResourceManager.GetString("DerivingDefaultInitValueFailed", Culture); }
		}

		internal static string InvalidFileFormat_Error
		{
			get { return ResourceManager.GetString("InvalidFileFormat_Error", Culture); }
		}

		internal static string InvalidFileFormat_InvalidValue_Error
		{
			get { return ResourceManager.GetString("InvalidFileFormat_InvalidValue_Error", Culture); }
		}

		internal static string InvalidLimits_Error
		{
			get { return ResourceManager.GetString("InvalidLimits_Error", Culture); }
		}

		internal static string InvalidType
		{
			get { return ResourceManager.GetString("InvalidType", Culture); }
		}

		internal static string InvalidValue_Error
		{
			get { return ResourceManager.GetString("InvalidValue_Error", Culture); }
		}

		internal static string InvalidVariableTypeVarExisting_ErrorPattern
		{
			get { return ResourceManager.GetString("InvalidVariableTypeVarExisting_ErrorPattern", Culture); }
		}

		internal static string InvalidVariableTypeVarNotExisting_ErrorPattern
		{
			get { return ResourceManager.GetString("InvalidVariableTypeVarNotExisting_ErrorPattern", Culture); }
		}

		internal static string LibNotAvailable_Error
		{
			get { return ResourceManager.GetString("LibNotAvailable_Error", Culture); }
		}

		internal static string LimitsNotTheSameType_Error
		{
			get { return ResourceManager.GetString("LimitsNotTheSameType_Error", Culture); }
		}

		internal static string Maximum
		{
			get { return ResourceManager.GetString("Maximum", Culture); }
		}

		internal static string MinMaxVariableNotMonitoredCorrectly
		{
			get { return ResourceManager.GetString("MinMaxVariableNotMonitoredCorrectly", Culture); }
		}

		internal static string Minimum
		{
			get { return ResourceManager.GetString("Minimum", Culture); }
		}

		internal static string MustNotContainSeparator
		{
			get { return ResourceManager.GetString("MustNotContainSeparator", Culture); }
		}

		internal static string Name
		{
			get { return ResourceManager.GetString("Name", Culture); }
		}

		internal static string NoDataServerSupportDueToDsLibs_Warning
		{
			get { return ResourceManager.GetString("NoDataServerSupportDueToDsLibs_Warning", Culture); }
		}

		internal static string NoDataServerSupport_Warning
		{
			get { return ResourceManager.GetString("NoDataServerSupport_Warning", Culture); }
		}

		internal static string NoNumeric_Error
		{
			get { return ResourceManager.GetString("NoNumeric_Error", Culture); }
		}

		internal static string ReadingValueFailed
		{
			get { return ResourceManager.GetString("ReadingValueFailed", Culture); }
		}

		internal static string RecipeDefinitionNameTooLong_Error
		{
			get { return ResourceManager.GetString("RecipeDefinitionNameTooLong_Error", Culture); }
		}

		internal static string RecipeDefinitionObject_Description
		{
			get { return ResourceManager.GetString("RecipeDefinitionObject_Description", Culture); }
		}

		internal static string RecipeDefinitionObject_Name
		{
			get { return ResourceManager.GetString("RecipeDefinitionObject_Name", Culture); }
		}

		/// <summary>
		/// The recipe manager factory returns this text both as its Name and as its Description.
		/// </summary>
		internal static string RecipeManObject_Name
		{
			get { return ResourceManager.GetString("RecipeManObject_Name", Culture); }
		}

		internal static string RecipeManagerFeatureSettingProvider_Description
		{
			get { return ResourceManager.GetString("RecipeManagerFeatureSettingProvider_Description", Culture); }
		}

		internal static string RecipeManagerFeatureSettingProvider_Name
		{
			get { return ResourceManager.GetString("RecipeManagerFeatureSettingProvider_Name", Culture); }
		}

		internal static string RecipeNotFound_Error
		{
			get { return ResourceManager.GetString("RecipeNotFound_Error", Culture); }
		}

		internal static string RecipeNotRead_Error
		{
			get { return ResourceManager.GetString("RecipeNotRead_Error", Culture); }
		}

		internal static string Recipes_VariableDuplicate_Warning
		{
			get { return ResourceManager.GetString("Recipes_VariableDuplicate_Warning", Culture); }
		}

		internal static string RefactoringGeneratedSignature
		{
			get { return ResourceManager.GetString("RefactoringGeneratedSignature", Culture); }
		}

		internal static string SaveRecipeFailed_InvalidMinMaxVar_Error
		{
			get { return ResourceManager.GetString("SaveRecipeFailed_InvalidMinMaxVar_Error", Culture); }
		}

		internal static string SeparatorInComment_Error
		{
			get { return ResourceManager.GetString("SeparatorInComment_Error", Culture); }
		}

		internal static string SeparatorInName_Error
		{
			get { return ResourceManager.GetString("SeparatorInName_Error", Culture); }
		}

		internal static string UnknownEntriesInFile_Prompt
		{
			get { return ResourceManager.GetString("UnknownEntriesInFile_Prompt", Culture); }
		}

		internal static string UnsupportedType
		{
			get { return ResourceManager.GetString("UnsupportedType", Culture); }
		}

		internal static string UnsupportedTypeCode
		{
			get { return ResourceManager.GetString("UnsupportedTypeCode", Culture); }
		}

		internal static string UnsupportedValue
		{
			get { return ResourceManager.GetString("UnsupportedValue", Culture); }
		}

		internal static string UpdateGuidsCommand_Description
		{
			get { return ResourceManager.GetString("UpdateGuidsCommand_Description", Culture); }
		}

		internal static string UpdateGuidsCommand_Name
		{
			get { return ResourceManager.GetString("UpdateGuidsCommand_Name", Culture); }
		}

		internal static string UpdateGuidsDuringAddFailed_ErrorPattern
		{
			get { return ResourceManager.GetString("UpdateGuidsDuringAddFailed_ErrorPattern", Culture); }
		}

		internal static string UpdateRecipeGuidsFailed
		{
			get { return ResourceManager.GetString("UpdateRecipeGuidsFailed", Culture); }
		}

		internal static string UpdateRecipeGuidsFailed_Start
		{
			get { return ResourceManager.GetString("UpdateRecipeGuidsFailed_Start", Culture); }
		}

		internal static string ValuesForVariablesMissing_Prompt
		{
			get { return ResourceManager.GetString("ValuesForVariablesMissing_Prompt", Culture); }
		}

		internal static string VariableNotFound_Error
		{
			get { return ResourceManager.GetString("VariableNotFound_Error", Culture); }
		}

		internal static string VariableNotMonitoredCorrectly_Error
		{
			get { return ResourceManager.GetString("VariableNotMonitoredCorrectly_Error", Culture); }
		}

		internal static string WriteRecipeFailed_InvalidMinMaxVar_Error
		{
			get { return ResourceManager.GetString("WriteRecipeFailed_InvalidMinMaxVar_Error", Culture); }
		}

		internal static string WriteRecipeFailed_Preparing_Error
		{
			get { return ResourceManager.GetString("WriteRecipeFailed_Preparing_Error", Culture); }
		}

		internal static string WrongDataType_Error
		{
			get { return ResourceManager.GetString("WrongDataType_Error", Culture); }
		}

		internal static string WrongLibraryVersion_Error
		{
			get { return ResourceManager.GetString("WrongLibraryVersion_Error", Culture); }
		}
	}
}
