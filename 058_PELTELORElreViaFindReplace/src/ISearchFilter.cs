using System;

namespace PELTELOR.ElreVia.FindReplace
{
	/// <summary>
	/// Where a search looks: the objects of one project, in the order they are searched.
	/// </summary>
	public interface ISearchFilter
	{
		/// <summary>The text that the find and replace views list the filter under.</summary>
		string Name { get; }

		/// <summary>The project searched, or -1 when there is nothing to search.</summary>
		int ProjectHandle { get; }

		Guid[] GetObjectGuids();
	}
}
