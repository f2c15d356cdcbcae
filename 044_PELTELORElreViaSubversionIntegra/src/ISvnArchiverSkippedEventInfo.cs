using System;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Information about a value skipped by the archiver.
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute()]
	public interface ISvnArchiverSkippedEventInfo
	{
		/// <summary>
		/// Type of the skipped value.
		/// </summary>
		Type type
		{
			// The lowercase name "type" is part of the released interface and must stay as it is.
			get;
		}

		/// <summary>
		/// Name of the skipped serializable value.
		/// </summary>
		string SerializableValueName
		{
			get;
		}
	}
}
