/*
 * Defines the message category for trace entries and the message type stored in it.
 * Helper.AddMessage creates TraceMessage objects and files them under
 * TraceMessageCategory.Singleton, and Helper.ClearMessages removes them through the same instance.
 * A message cannot change once built and reports the values given to its constructor, plus a fixed
 * zero offset.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Drawing;


namespace PELTELOR.ElreVia.Trace
{
	#region Classes

	/// <summary>Object Repository category for entries representing trace events</summary>
	[TypeGuid("{05263FAF-C096-4326-BF22-4AF1F5404F54}")]
    public class TraceMessageCategory : IMessageCategory
	{
		#region static

		/// <summary>
		/// One shared instance is used for both adding and clearing, so the same category object is
		/// passed each time.
		/// </summary>
		static public readonly TraceMessageCategory Singleton = new TraceMessageCategory();

		#endregion static

		#region constructor

		public TraceMessageCategory()
		{}

		#endregion constructor

		#region IMessageCategory members

		public Icon Icon
		{
			// The category has no icon and shows the fixed text "Trace".
			get { return null; }
		}

		public string Text
		{
			get { return "Trace"; }
		}

		#endregion IMessageCategory members
	} // class TraceMessageCategory

    public class TraceMessage : IMessage
    {
        #region Fields
        private int _nProjectHandle;
        private Guid _objectGuid;
        /// <summary>
        /// Holds the position as passed in; Helper.Pos builds such values with the offset in the
        /// upper 32 bits.
        /// </summary>
        private long _nPosition;
        private short _nLength;
        private string _stMessage;
        private Severity _severity;

        #endregion Fields

        #region ctor

        public TraceMessage(int nProjectHandle, Guid objectGuid, string stMessage, long nPosition, short nLength, Severity severity)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            _stMessage = stMessage;
            _nPosition = nPosition;
            _nLength = nLength;
            _severity = severity;
        }

        #endregion ctor

        #region IMessage members

        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        public long Position
        {
            get { return _nPosition; }
        }

        public short PositionOffset
        {
            // Always 0; any offset has to be carried inside Position.
            get { return 0; }
        }

        public short Length
        {
            get { return _nLength; }
        }

        public string Text
        {
            get { return _stMessage; }
        }

        public Severity Severity
        {
            get
            {
                return _severity;
            }
        }

        #endregion IMessage members
    } // class TraceMessage;
	#endregion Classes
}
