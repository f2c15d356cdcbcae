/*
 * Tracks paste conflicts and skipped objects during a paste. Both trackers share the
 * skipped-object map. ConflictTracker also records root conflicts keyed by new object guid and
 * child conflicts by guid. It asks the conflict handler once which root conflicts to overwrite,
 * and re-keys its records when an object guid is redirected. NoConflictTracker ignores conflicts
 * and reports a cancel when asked which ones to overwrite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	internal abstract class AbstractConflictTracker : IConflictTracker
	{
		/// <summary>
		/// Keyed by object guid, so skipping the same object twice keeps one entry holding the
		/// latest name.
		/// </summary>
		private Dictionary<Guid, string> _skipped = new Dictionary<Guid, string>();
		
		protected AbstractConflictTracker() { }

		public abstract bool HandleConflicts { get; }

		public abstract bool IsConflicted(Guid objectGuid);

		public abstract void AddRootConflict(PasteConflict conflict);
		public abstract void AddChildConflict(Guid objectGuid);

		public abstract IEnumerable<PasteConflict> GetConflictsToOverwrite(out bool cancel);

		public abstract void Redirect(Guid originalObjectGuid, Guid newObjectGuid);

		public void AddSkipped(PastedObject pastedObject) { _skipped[pastedObject.ObjectGuid] = pastedObject.Name; }

		public bool IsSkipped(Guid objectGuid) { return _skipped.ContainsKey(objectGuid); }

		public IEnumerable<string> GetSkippedObjectNames() { return _skipped.Values; }
	}


	internal class ConflictTracker : AbstractConflictTracker
	{
		private static readonly PasteConflict[] EMPTY_PASTE_CONFLICTS = new PasteConflict[0];

		private readonly StructuredView _structuredView;
		private readonly StructuredViewPasteConflictEventHandler _conflictHandler;

		/// <summary>
		/// Keyed by the conflict's NewObjectGuid, so a second conflict for the same guid replaces
		/// the first.
		/// </summary>
		private readonly Dictionary<Guid, PasteConflict> _rootConflicts = new Dictionary<Guid, PasteConflict>();
		private readonly HashSet<Guid> _childConflicts = new HashSet<Guid>();

		public ConflictTracker(StructuredView structuredView, StructuredViewPasteConflictEventHandler conflictHandler)
		{
			_structuredView = structuredView;
			_conflictHandler = conflictHandler;
		}

		public override bool HandleConflicts { get { return true; } }

		public override bool IsConflicted(Guid objectGuid)
		{
			return _rootConflicts.ContainsKey(objectGuid) || _childConflicts.Contains(objectGuid);
		}

		public override void AddRootConflict(PasteConflict conflict)
		{
			_rootConflicts[conflict.NewObjectGuid] = conflict;
		}

		public override void AddChildConflict(Guid objectGuid)
		{
			_childConflicts.Add(objectGuid);
		}

		public override IEnumerable<PasteConflict> GetConflictsToOverwrite(out bool cancel)
		{
			cancel = false;

			// With no root conflicts, the handler isn't called and cancel stays false.
			if (!_rootConflicts.Any()) return EMPTY_PASTE_CONFLICTS;

			// The snapshot array fixes the order that the GetOverwriteFlag indices refer to. For
			// conflicts [A, B, C] with flags false, true, true, the result is [B, C]. A non-null
			// _conflictHandler is required once any root conflict exists.
			var conflicts = _rootConflicts.Values.ToArray();
			var conflictEvent = new StructuredViewPasteConflictEventArgs(conflicts);
			_conflictHandler(_structuredView, conflictEvent);
			if (conflictEvent.Cancel)
			{
				cancel = true;
				return EMPTY_PASTE_CONFLICTS;
			}

			var toOverwrite = new List<PasteConflict>();
			for (int i = 0; i < conflicts.Length; i++)
				if (conflictEvent.GetOverwriteFlag(i))
					toOverwrite.Add(conflicts[i]);

			return toOverwrite;
		}

		public override void Redirect(Guid originalObjectGuid, Guid newObjectGuid)
		{
			PasteConflict conflict;
			// First moves the root conflict to its new key, then passes the same remap to every
			// root conflict's own Redirect.
			if (_rootConflicts.TryGetValue(originalObjectGuid, out conflict))
			{
				_rootConflicts.Remove(originalObjectGuid);
				_rootConflicts[newObjectGuid] = conflict;
			}

			foreach (var c in _rootConflicts.Values)
				c.Redirect(originalObjectGuid, newObjectGuid);

			if (_childConflicts.Remove(originalObjectGuid))
				_childConflicts.Add(newObjectGuid);
		}
	}
	
	internal class NoConflictTracker : AbstractConflictTracker
	{
		private static readonly PasteConflict[] EMPTY_PASTE_CONFLICTS = new PasteConflict[0];

		public NoConflictTracker() { }
		
		public override bool HandleConflicts { get { return false; } }

		public override bool IsConflicted(Guid objectGuid) { return false; }

		public override void AddRootConflict(PasteConflict conflict) { }
		public override void AddChildConflict(Guid objectGuid) { }

		public override IEnumerable<PasteConflict> GetConflictsToOverwrite(out bool cancel)
		{
			// When asked which conflicts to overwrite, this tracker always answers with cancel and
			// an empty list.
			cancel = true;
			return EMPTY_PASTE_CONFLICTS;
		}

		public override void Redirect(Guid originalObjectGuid, Guid newObjectGuid) { }
	}
}
