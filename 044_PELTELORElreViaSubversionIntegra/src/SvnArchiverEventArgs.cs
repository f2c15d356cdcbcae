using System;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Base class for all event data of the ISvnArchiverCallback events
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedClassAttribute()]
	public abstract class SvnArchiverEventArgs : System.ComponentModel.HandledEventArgs
	{
		private readonly int _nProjectHandle;
		private readonly Guid _objectGuid;
		private readonly SvnArchiveEventType _eventType;

		/// <summary>
		/// ProjectHandle of source project.
		/// </summary>
		public int ProjectHandle
		{
			// All three values are fixed at construction and never change afterwards.
			get { return _nProjectHandle; }
		}

		/// <summary>
		/// Guid of meta object
		/// </summary>
		public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		/// <summary>
		/// Kind of the event.
		/// Cannot be Unknown.
		/// </summary>
		public SvnArchiveEventType EventType
		{
			get { return _eventType; }
		}

		/// <summary>
		/// Create a new instance with eventtype unkonwn.
		/// </summary>
		/// <param name="nProjectHandle"><see cref="ProjectHandle"/></param>
		/// <param name="objectGuid"><see cref="ObjectGuid"/></param>
		/// <param name="archiveWriterEventType"><see cref="EventType"/></param>
		public SvnArchiverEventArgs(int nProjectHandle, Guid objectGuid, SvnArchiveEventType archiveWriterEventType)
		{
			// The event type is stored unchecked, even though EventType is documented as never
			// Unknown. Derived classes pass it straight through.
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_eventType = archiveWriterEventType;
		}
	}
}
