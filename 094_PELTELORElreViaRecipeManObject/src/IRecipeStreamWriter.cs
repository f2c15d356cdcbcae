using System.IO;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>Writes a Recipe elements into a stream.</summary>
	public interface IRecipeStreamWriter
	{
		/// <summary>Sets the destination stream.</summary>
		void Initalize(Stream strDestination, int iTimeoutMs);

		/// <summary>Forces a flush of the stream.</summary>
		void Finish();

		/// <summary>Writes a single RecipeVariable into the stream.</summary>
		/// <param name="recipe">The Recipe with which the Variable is connected</param>
		void WriteRecipeVariable(IRecipeVariable var, IRecipe2 recipe, int nVarIndex);

	}
}
