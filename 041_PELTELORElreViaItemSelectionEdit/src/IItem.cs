using System;
using System.Drawing;
using System.Collections;

namespace PELTELOR.ElreVia.ItemSelectionEditor
{
	/// <summary>
	/// An item in the itemSelectionEditorControl.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IItem: IEnumerable
	{
		/// <summary>
		/// Icon displayed in list and tree.
		/// </summary>
		Icon Icon{get;}

		/// <summary>
		/// Item name displayed in list and tree.
		/// </summary>
		string Name{get;}

		/// <summary>
		/// The qualified name of the item.
		/// </summary>
		string QualifiedName{get;}

		/// <summary>
		/// The short info on the item shown in the tooltip. 
		/// </summary>
		/// <remarks>
		/// Implement information over this item.
		/// </remarks>
		string ShortInfo{get;}

		/// <summary>
		/// Parent item.
		/// </summary>
		IItem Parent{get;}
		
		/// <summary>
		/// Adds an item to the end of the children of this item.
		/// </summary>
		/// <param name="item">The item to add</param>
		void AddChild(IItem item);

		/// <summary>
		/// Inserts an item at a given position.
		/// </summary>
		/// <param name="iIndex">The given index</param>
		/// <param name="item">The item to insert</param>
		void InsertChild(int iIndex, IItem item);

		/// <summary>
		/// Removes a given child from this item.
		/// </summary>
		/// <param name="item">The item to remove</param>
		void RemoveChild(IItem item);

		/// <summary>
		/// Removes the child with the given index from this item.
		/// </summary>
		/// <param name="iIndex">The given index in the children array</param>
		void RemoveAt(int iIndex);

		/// <summary>
		/// Count of children.
		/// </summary>
		int ChildCount{get;}

		/// <summary>
		/// The child with the given index.
		/// </summary>
		/// <param name="iIndex">The given index</param>
		/// <returns>The child of the given index</returns>
		IItem GetChildAt(int iIndex);

		/// <summary>
		/// Clears the list of children.
		/// </summary>
		void ClearChildren();

		/// <summary>
		/// Object array containing additional column values.
		/// </summary>
		IObjectArray AdditionalColumnValues { get; }

		/// <summary>
		/// Flags.
		/// </summary>
		ItemFlags Flags { get; }

		/// <summary>
		/// Creates a shallow duplicate of this item.
		/// </summary>
		/// <param name="bWithChildren">
		/// true to duplicate the child items as well
		/// </param>
		/// <returns>
		/// The copy of the item
		/// </returns>
		IItem Duplicate(bool bWithChildren);
	}

	/// <summary>
	/// Additional hints for display of items in the selection control.
	/// </summary>
	/// <remarks>
	/// Flag values may be combined.
	/// </remarks>
	[Flags]
	public enum ItemFlags
	{
		/// <summary>
		/// No additional hints.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		None = 0,
		/// <summary>
		/// The item's name shall be displayed in bold font.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		DrawBold = 0x0001,
		/// <summary>
		/// The item shall be displayed in an 'invalid' color
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Invalid = 0x0002,
		/// <summary>
		/// The item can be dragged into the symbol configuration editor.
		/// </summary>
		CanBeDraggedInSymbolConfigEditor = 0x0004
	}

}
