namespace PELTELOR.ElreVia.ItemSelectionEditor
{
	/// <summary>
	/// An array of objects.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IObjectArray 
	{
		/// <summary>
		/// Count.
		/// </summary>
		int Count{ get; }

		/// <summary>
		/// The element at the given index.
		/// </summary>
		/// <param name="iIndex">The given index</param>
		/// <returns>The value at the index</returns>
		object this[int iIndex]{ get; set; }
	}
}
