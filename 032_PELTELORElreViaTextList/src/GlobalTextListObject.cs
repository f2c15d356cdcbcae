using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// The global text list of a project: the texts of the visualizations, found by their default
	/// text, with generated IDs. It has no empty edit row; rows that nothing uses can be removed.
	/// </summary>
	[TypeGuid("{7C7CF649-1B73-43DC-A3D5-6410362F25D5}")]
	[StorageVersion("3.3.0.0")]
	public class GlobalTextListObject : TextListObject, IGlobalTextListObject
	{
		public GlobalTextListObject() : base(false)
		{
		}

		/// <summary>
		/// Returns the ID of the row with this default text, adding a row with a new ID when there
		/// is none.
		/// </summary>
		public string AddText(string stText)
		{
			bool bAdded;
			return AddText(stText, GetUniqueIDString(), out bAdded);
		}

		public void SetUsedFlag(string stID, bool bUsed)
		{
			int nPos;
			if (ContainsText(stID, COLUMNINDEX_ID, out nPos))
				((TextListRow)GetTextListRowAt(nPos)).Used = bUsed;
		}

		public void SetAllUsedFlags(bool bUsed)
		{
			for (int i = 0; i < Count; i++)
				((TextListRow)GetTextListRowAt(i)).Used = bUsed;
		}

		public void RemoveAllUnusedItems()
		{
			for (int i = Count - 1; i >= 0; i--)
			{
				if (!((TextListRow)GetTextListRowAt(i)).Used)
					RemoveRow(i);
			}
		}
	}
}
