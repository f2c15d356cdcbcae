using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.RecipeMan;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// Class to compare IRecipeVariable objects
	/// </summary>
	public class RecipeComparer : IComparer<IRecipeVariable>
	{
		#region IComparer Members

		/// <summary>
		/// comparare method
		/// </summary>
		/// <param name="x">first recipe variable</param>
		/// <param name="y">second recipe variable</param>
		/// <returns>comparasion result</returns>
		public int Compare(IRecipeVariable x, IRecipeVariable y)
		{
			return x.VariableName.ToString().CompareTo(y.VariableName.ToString());
		}

		#endregion
    }
}
