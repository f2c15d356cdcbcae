/*
 * Persisted file limit that caps a trend storage by size, given as a number plus a unit; Type
 * always reports FileLimit.Size.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.TrendRecordingObjects.Limits
{
	/// <summary>
	/// Implementation of IStorageSizeLimit
	/// </summary>
	[TypeGuid("{852d9f11-9705-4f18-a8b2-2505afbd9bf1}")]
	[StorageVersion("3.5.5.0")]
	internal sealed class StorageSizeLimit : GenericObject2, IStorageSizeLimit
	{
		/// <summary>
		/// Serialized under "Size"; the setter accepts any value, including 0.
		/// </summary>
		[DefaultSerialization("Size")]
        [StorageVersion("3.5.5.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
        private ulong _ulSize;

		/// <summary>
		/// Defaults to kilobytes, so a limit whose Unit was never set reads Size as kilobytes, for
		/// example 512 meaning 512 kilobytes.
		/// </summary>
		[DefaultSerialization("Unit")]
        [StorageVersion("3.5.5.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
        private StorageSizeUnit _unit = StorageSizeUnit.Kilobyte;

		public ulong Size
		{
			get { return _ulSize; }
			set
			{
				_ulSize = value;
			}
		}

		public StorageSizeUnit Unit
		{
			get { return _unit; }
			set { _unit = value; }
		}

		public FileLimit Type
		{
			get { return FileLimit.Size; }
		}
	}
}
