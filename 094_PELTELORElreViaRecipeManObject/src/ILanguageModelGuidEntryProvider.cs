namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// Implemented by the object how provides LanguageModeGuidEntries
	/// </summary>
	public interface ILanguageModelGuidEntryProvider
	{
		// guids for which an access to the language model is possible and must be done
		string[] EntryNames { get;}
	}
}
