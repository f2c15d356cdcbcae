/*
 * Implements a cleanup action that does nothing and holds no stored state. Clean is empty, and the
 * list of serializable value names is empty. Any request to read or write a named value throws
 * InvalidOperationException.
 */
using System;
using PELTELOR.ElreVia.Core.Progress;

namespace PELTELOR.ElreVia.Composer
{
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Utilities;

	[TypeGuid("{988C6EE3-D7B5-4f17-8513-92C36CF66261}")]
	[StorageVersion("3.5.0.0")]
	class ActionNOP : ICleanupAction
	{
		#region ICleanupAction Members

		public void Clean()
		{

		}

		#endregion

		#region IArchivable2 Members

		public string[] SerializableValueNames
		{
			get { return new string[] { }; }
		}

		public object GetSerializableValue(string stValueName)
		{
			// No value names are ever reported, so any name asked for here is unknown; the
			// versioned overload below ends up here as well.
			throw new InvalidOperationException("NoAction");
		}

		public void SetSerializableValue(string stValueName, object value)
		{
			throw new InvalidOperationException("NoAction");
		}

		public void BeforeSerialize()
		{
		}

		public void AfterDeserialize()
		{
		}


		#endregion

		#region IArchivable Members

		public string[] GetSerializableValueNames(IArchiveVersionInfo info, IArchiveReporter reporter)
		{
			return this.SerializableValueNames;
		}

		public object GetSerializableValue(string stValueName, IArchiveVersionInfo info, IArchiveReporter reporter)
		{
			return GetSerializableValue(stValueName);
		}

		#endregion
	}
}
