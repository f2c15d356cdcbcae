/*
 * Holds a device identification made of a type, an id and a version, as a storable object. The
 * constructor takes UInt32 values and widens them into Int64 fields, and the parameterless
 * constructor sets all three to zero.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// This class implements the Versionen Gateway driver independent 
	/// basic description of a real or virtual device
	/// </summary>
	[StorageVersion("3.3.0.0")]
	[TypeGuid("{e8dff60d-53f2-44cd-b561-3cddc9a57799}")]
	public class TargetIdent : GenericObject2, ITargetIdent

	{
		#region ITargetIdent Members
		
		[DefaultSerialization("Type")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private Int64 _lType;

		[DefaultSerialization("Id")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private Int64 _lId;

		[DefaultSerialization("Version")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private Int64 _lVersion;

		public TargetIdent() : this(0, 0, 0) { }
		
		/// <summary>
		/// Widening from UInt32 keeps every value non-negative. For example, 4294967295 stays
		/// 4294967295 instead of becoming -1 as a cast to Int32 would.
		/// </summary>
		public TargetIdent(UInt32 uiTargetType, UInt32 uiTargetId, UInt32 uiTargetVersion)
		{
			_lType = uiTargetType;
			_lId = uiTargetId;
			_lVersion = uiTargetVersion;
		}

		public Int64 Type
		{
			get { return _lType; }
		}

		public long Id
		{
			get { return _lId; }
		}

		public Int64 Version
		{
			get { return _lVersion; }
		}
		#endregion
	}
}
