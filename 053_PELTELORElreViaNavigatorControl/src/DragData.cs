/*
 * Holds the data of one navigator drag as a serializable object: the process, project and
 * structured view the drag started from, the guids of the dragged objects, and their serialized
 * bytes. Each field is stored under the name in its DefaultSerialization attribute, so renaming a
 * field keeps stored data readable, while changing that name does not.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NavigatorControl
{
	/// <summary>
	/// What a navigator drag carries: where it comes from and the dragged objects, serialized
	/// through the binary archive writer.
	/// </summary>
	[TypeGuid("{F23A6BFC-A17C-4910-BB9F-095BA2D64A28}")]
	[StorageVersion("3.3.0.0")]
	public class DragData : GenericObject2
	{
		[DefaultSerialization("SourceProcessHandle")]
		[StorageVersion("3.3.0.0")]
		private int _nSourceProcessHandle;

		[DefaultSerialization("SourceProjectHandle")]
		[StorageVersion("3.3.0.0")]
		private int _nSourceProjectHandle;

		[DefaultSerialization("SourceStructuredViewGuid")]
		[StorageVersion("3.3.0.0")]
		private Guid _sourceStructuredViewGuid;

		[DefaultSerialization("ObjectGuids")]
		[StorageVersion("3.3.0.0")]
		private Guid[] _objectGuids;

		[DefaultSerialization("ObjectData")]
		[StorageVersion("3.3.0.0")]
		private byte[] _objectData;

		public int SourceProcessHandle
		{
			get { return _nSourceProcessHandle; }
			set { _nSourceProcessHandle = value; }
		}

		public int SourceProjectHandle
		{
			get { return _nSourceProjectHandle; }
			set { _nSourceProjectHandle = value; }
		}

		public Guid SourceStructuredViewGuid
		{
			get { return _sourceStructuredViewGuid; }
			set { _sourceStructuredViewGuid = value; }
		}

		public Guid[] ObjectGuids
		{
			get { return _objectGuids; }
			set { _objectGuids = value; }
		}

		/// <summary>
		/// The properties hand out the arrays themselves, so a caller who changes an array changes
		/// this object.
		/// </summary>
		public byte[] ObjectData
		{
			get { return _objectData; }
			set { _objectData = value; }
		}
	}
}
