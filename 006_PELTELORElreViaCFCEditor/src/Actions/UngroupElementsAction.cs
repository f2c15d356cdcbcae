/*
 * Removes every item from the host's selected element group as an undoable action. Redo clears the
 * group id on each matching item and remembers their ids; Undo writes the stored group id back
 * onto exactly those items.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Dissolves the host's selected group.
	/// </summary>
	class UngroupElementsAction : AbstractAction
	{
		Guid? _groupId;
		List<long> _itemIds = new List<long>();

		public UngroupElementsAction(IHost host)
			: base(host)
		{
			// The group is read once here; later changes to the selection do not affect this
			// action.
			_groupId = host.SelectedGroup;
		}

		public override string Description
		{
			get { return string.Empty; }
		}

		public override object Undo()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject();
			foreach (long id in _itemIds)
			{
				ICFCItem5 item = implObj.Find(id) as ICFCItem5;
				if (item != null)
					item.ElementGroupId = _groupId;
			}
			return _itemIds.ToArray();
		}

		public override object Redo()
		{
			// Cleared first so that a repeated Redo does not collect duplicate ids. Without a
			// selected group nothing changes and an empty array is returned.
			_itemIds.Clear();
			if (_groupId.HasValue)
			{
				foreach (ICFCItem5 item in GetModifiableImplementationObject().Items.OfType<ICFCItem5>())
				{
					if (item.ElementGroupId == _groupId)
					{
						item.ElementGroupId = null;
						_itemIds.Add(item.Id);
					}
				}
			}
			return _itemIds.ToArray();
		}
	}
}
