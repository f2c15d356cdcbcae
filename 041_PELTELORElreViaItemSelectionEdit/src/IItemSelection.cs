namespace PELTELOR.ElreVia.ItemSelectionEditor
{
	/// <summary>
	/// Selection part of an IItemSelectionEditor.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IItemSelection
	{
		/// <summary>
		/// The root item of the tree in the right part.
		/// </summary>
		IItem Sentinel{get;}
      
		/// <summary>
		/// Adds an item to the list in the right part.
		/// </summary>
		/// <param name="itemToUpdate">The provider item</param>
		/// <param name="resultItem">The corresponding new selection item</param>
		/// <param name="iIndex">The index where the resultItem shall be inserted</param>
		/// <param name="taskToDo">
		/// What to do with the itemToUpdate / resultItem combination
		/// </param>
		/// <param name="bInsertParents">
		/// If true and taskToDo == UpdateTask.Insert, the list editor inserts all parents 
		/// recursively that are not already in the list. This is e.g. necessary for adding 
		/// subtypes of stucts.
		/// </param>
		void GetUpdateTask(
			IItem itemToUpdate, 
			out IItem resultItem, 
			out int iIndex, 
			out UpdateTask taskToDo,
			out bool bInsertParents);

		/// <summary>
		/// Asks whether a certain item may be removed from the selection.
		/// </summary>
		/// <param name="item">The item to remove</param>
		/// <returns>If the item may be removed</returns>
		bool CanRemoveItem(IItem item);
	}

	/// <summary>
	/// Possible tasks to be done after an item is added to the selection.
	/// </summary>
	public enum UpdateTask
	{ 
		/// <summary>
		/// Do nothing. 
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Nothing, 
		/// <summary>
		/// Insert subitem. 
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Insert, 
		/// <summary>
		/// Insert subitem hierarchy.  
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		InsertRecursive, 
		/// <summary>
		/// Replace subitem. 
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Replace, 
		/// <summary>
		/// Replace subitem hierarchy. 
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		ReplaceRecursive, 
		/// <summary>
		/// Insert all children. 
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		MergeChildren
	};
}
