using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Diff support for visual elements. It reports pending XML link or element updates and then
	/// applies or discards them.
	/// </summary>
	public interface IDiffVisualElemSnippetProvider
	{
		/// <summary>
		/// Indicates if the snippet provider detects dirty XML link(s) or elements in general
		/// </summary>
		/// <returns>True if there are links or XML element(s) to update, false otherwise</returns>
		bool IsDirty();

		/// <summary>
		/// Apply the changes made since IsDirty or commit to XML
		/// </summary>
		/// <param name="obj">the project object</param>
		/// <param name="commit">false to discard changes, true to commit the changes</param>
		void Finish(IObject obj, bool commit);
	}
}
