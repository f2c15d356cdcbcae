using System;

namespace PELTELOR.ElreVia.NavigatorControl
{
	/// <summary>
	/// Carries the key of the object whose indicator must be redrawn, whether it holds messages
	/// itself or is only an ancestor of one that does.
	/// </summary>
	public class MessageIndicatorServiceObjectChangedEventArgs : EventArgs
	{
        /// <summary>
        /// Gets the project handle.
        /// </summary>
        /// <value>
        /// The project handle.
        /// </value>
        public Int32 ProjectHandle { get; private set; }
        /// <summary>
        /// Gets the object GUID.
        /// </summary>
        /// <value>
        /// The object GUID.
        /// </value>
        public Guid ObjectGuid { get; private set; }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="projectHandle">projectHandle of the node that had errors</param>
		/// <param name="objectGuid"></param>
		public MessageIndicatorServiceObjectChangedEventArgs(Int32 projectHandle, Guid objectGuid)
		{
		    // The handle may be negative when a message had no project and no primary project was
		    // open.
		    ProjectHandle = projectHandle;
			ObjectGuid = objectGuid;
		}
	}
}
