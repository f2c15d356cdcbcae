/*
 * Puts a set of items into one new element group as an undoable step. The group id is created once
 * per action, so every Redo uses the same group. Redo records each item's previous group id, and
 * Undo puts those ids back.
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
	/// Puts elements into a new group.
	/// </summary>
	class CreateElementGroupAction : AbstractAction
	{
		long[] _itemIds;
		Guid _groupId = Guid.NewGuid();
		/// <summary>
		/// Maps an item id to its former group id, which is null for an item that had no group.
		/// Only items that were found appear here.
		/// </summary>
		Dictionary<long, Guid?> _oldGroups = new Dictionary<long, Guid?>();

		public CreateElementGroupAction(IHost host, long[] itemIds)
			: base(host)
		{
			if (itemIds == null)
				throw new ArgumentNullException("itemIds");
			_itemIds = itemIds;
		}

		public override string Description
		{
			get { return string.Empty; }
		}

		public override object Undo()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject();
			foreach (var entry in _oldGroups)
			{
				ICFCItem5 item = implObj.Find(entry.Key) as ICFCItem5;
				if (item != null)
					item.ElementGroupId = entry.Value;
			}
			// Returns all requested ids, including those that were not found.
			return _itemIds;
		}

		public override object Redo()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject();
			// Cleared so that a repeated Redo records the groups present now, instead of adding to
			// older entries.
			_oldGroups.Clear();
			foreach (long id in _itemIds)
			{
				ICFCItem5 item = implObj.Find(id) as ICFCItem5;
				if (item == null)
					continue;
				_oldGroups[id] = item.ElementGroupId;
				item.ElementGroupId = _groupId;
			}
			return _itemIds;
		}
	}
}
