using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.TrendRecordingObjects.Limits
{
	/// <summary>
	/// Class that signals the runtime that all trend storages have no limit, and will grow infinitely large.
	/// </summary>
    [TypeGuid("{AE2496D7-9F83-4F98-820E-9A5FA48827B8}")]
    [StorageVersion("3.5.5.0")]
    internal sealed class NoLimit : GenericObject2, IFileLimit
    {
		/// <summary>
		/// Reports FileLimit.None. The class has no persisted fields, so all instances carry the
		/// same meaning.
		/// </summary>
		public RuntimeStorage.FileLimit Type
		{
			get { return FileLimit.None; }
		}

    }
}
