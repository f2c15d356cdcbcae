using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>Interface implemented by languagemodel objects which can reaquire thair guids</summary>
	internal interface IUpdateableGuids
	{
		/// <summary>
		/// Reacquires the guids after they may have changed.
		/// </summary>
		void UpdateGuids();
		/// <summary>
		/// Returns the guid used to tell whether an update is needed.
		/// </summary>
		Guid GetComparisonGuid();
	}
}
