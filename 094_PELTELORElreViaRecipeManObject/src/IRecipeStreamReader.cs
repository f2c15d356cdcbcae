using System.Collections.Generic;
using System.IO;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>Reads Recipe elements from a stream.</summary>
	public interface IRecipeStreamReader
	{
		/// <summary>Sets the source stream.</summary>
		void Initialize(System.IO.Stream strSource);

		/// <summary>
		/// False, entries can be added in any order.
		/// True, Recipe entries must be added in order, removing is then allowed, but no added.
		/// </summary>
		bool OrderIsRelevant{ get;}

		/// <summary>Reads all available entries.</summary>
		ICollection<RecipeLoadedEntry> ReadEntries();
	}
}
