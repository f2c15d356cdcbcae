using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// Keeps, during a paste, the pasted objects whose names are taken and those left out.
	/// </summary>
	interface IConflictTracker
	{
		bool HandleConflicts { get; }

		bool IsConflicted(Guid objectGuid);

		void AddRootConflict(PELTELOR.ElreVia.Core.Objects.PasteConflict conflict);

		void AddChildConflict(Guid objectGuid);

		IEnumerable<PELTELOR.ElreVia.Core.Objects.PasteConflict> GetConflictsToOverwrite(out bool cancel);

		void Redirect(Guid originalObjectGuid, Guid newObjectGuid);

		void AddSkipped(PastedObject pastedObject);

		bool IsSkipped(Guid objectGuid);

		IEnumerable<string> GetSkippedObjectNames();
	}
}
