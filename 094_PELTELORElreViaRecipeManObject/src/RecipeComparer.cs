using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.RecipeManObject
{
	public class RecipeComparer : IComparer<IRecipeVariable>
	{
		#region IComparer<IRecipeVariable> Members
		/// <summary>
		/// Comparison method for Variable List.
		/// Names are compared without their index part, so array elements
		/// are grouped with their base name.
		/// For Example:
		/// Entry Before Sorting: 
		/// A
		/// B
		/// C
		/// C[1]
		/// D
		/// E
		/// C[0]
		/// Entry After Sorting:
		/// A
		/// B
		/// C
		///		C[0]
		///		C[1]
		/// D
		/// E
		/// </summary>
		/// <param name="x">First value</param>
		/// <param name="y">Second value</param>
		public int Compare( IRecipeVariable x, IRecipeVariable y )
		{
			// The display name is used if set, otherwise the variable name; a null name would
			// throw here.
			string strVarNameOne = x.Name;
			if( strVarNameOne == string.Empty )
				strVarNameOne = x.VariableName;
			string strVarNameTwo = y.Name;
			if( strVarNameTwo == string.Empty )
				strVarNameTwo = y.VariableName;

			// For "C[1]" the text after '[' is dropped, giving "C". A name that begins with '[' is
			// compared in full.
			if( strVarNameOne.IndexOf( '[' ) > -1 && !strVarNameOne.StartsWith( "[" ) )
				strVarNameOne = strVarNameOne.Substring( 0, strVarNameOne.IndexOf( '[' ) );
			if( strVarNameTwo.IndexOf( '[' ) > -1 && !strVarNameTwo.StartsWith( "[" ) )
				strVarNameTwo = strVarNameTwo.Substring( 0, strVarNameTwo.IndexOf( '[' ) );

			// Elements of the same array compare as equal, so List.Sort, which is not stable, may
			// put them in any order.
			int iValue = System.String.Compare( strVarNameOne, strVarNameTwo, StringComparison.InvariantCultureIgnoreCase ); // Variablename by Alphabet

			return iValue;
		}
		#endregion
	}
}
