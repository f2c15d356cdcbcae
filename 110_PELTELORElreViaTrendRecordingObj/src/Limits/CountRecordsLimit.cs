/*
 * Persisted file limit that caps a trend storage by its number of records; Type always reports
 * FileLimit.CountRecords so readers can tell the limit kind.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.TrendRecordingObjects.Limits
{
	/// <summary>
	/// Limits a Trend Storage based on how many records it stores.
	/// </summary>
	[TypeGuid("{c8240798-5e24-4ecb-bb4f-b7c7a766c414}")]
	[StorageVersion("3.5.5.0")]
	internal sealed class CountRecordsLimit : GenericObject2, ICountRecordsLimit
	{
		/// <summary>
		/// Serialized under the key "CountRecords" and copied deeply on duplication; it defaults to
		/// 0 and the setter checks no range.
		/// </summary>
		[DefaultSerialization("CountRecords")]
        [StorageVersion("3.5.5.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private ulong _ulCountRecords;

		public ulong CountRecords
		{
			get { return _ulCountRecords; }
			set
			{
				_ulCountRecords = value;
			}
		}

		public FileLimit Type
		{
			get { return FileLimit.CountRecords; }
		}
	}
}
