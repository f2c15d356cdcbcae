using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>One recipe entry as a recipe reader has read it from a file.</summary>
	public class RecipeLoadedEntry : IRecipeLoadedEntry
	{
		public string VariableName { get; set; }

		public string Value { get; set; }

		public string Name { get; set; }

		public string Comment { get; set; }

		public string MinVal { get; set; }

		public string MaxVal { get; set; }

		/// <summary>The type class of the value, as a binary recipe file gives it.</summary>
		public TypeClass TypeClass { get; set; }
	}
}
