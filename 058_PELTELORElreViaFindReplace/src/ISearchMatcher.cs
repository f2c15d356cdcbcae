namespace PELTELOR.ElreVia.FindReplace
{
	/// <summary>
	/// Finds the search text in a searchable text block.
	/// </summary>
	internal interface ISearchMatcher
	{
		/// <summary>
		/// Looks for the next match from nOffset on and returns whether there is one; nOffset and
		/// nLength then tell where it is and stReplacement what replaces it.
		/// </summary>
		bool NextMatch(string stBlock, ref int nOffset, out int nLength, out string stReplacement);
	}
}
