using System;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>Common storage locations for imported or exported recipes.</summary>
	enum StorageColumn 
	{
		/// <summary>RecipeVariable global name</summary>
		VariableName = 0,
		/// <summary>RecipeVariable current value</summary>
		Value,
		/// <summary>RecipeVariable data type</summary>
		Type,
		/// <summary>Recipe entry name</summary>
		Name,
		/// <summary>Recipe entry comment</summary>
		Comment,
		/// <summary>Minimum value (RecipeRange)</summary>
		Min,
		/// <summary>Maximum value (RecipeRange)</summary>
		Max,
		/// <summary>This column count, invalid value.</summary>
		Invalid
	};
}
