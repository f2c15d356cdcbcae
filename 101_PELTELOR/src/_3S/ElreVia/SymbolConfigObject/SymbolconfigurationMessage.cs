/*
 * Holds one symbol configuration message as an IMessage. Text, object GUID and severity come from
 * the constructor or the setters, and Length only from its setter. ProjectHandle, Position and
 * PositionOffset return fixed values.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia;

namespace PELTELOR.ElreVia.SymbolConfigObject {
    [TypeGuid("{CAD0ACEB-BA9C-4375-BBC0-014711D3B1F2}"), StorageVersion("3.3.0.0")]
    public class SymbolconfigurationMessage : GenericObject2, IMessage {
		private string _stMsg;
		private Guid _objectGuid;
		private Severity _severity;
        private Int16 _sLength;

        /// <summary>
        /// Leaves the text null, the GUID empty, and severity and length at their default values.
        /// </summary>
        public SymbolconfigurationMessage() {
        }

		public SymbolconfigurationMessage(string stMsg, Guid objectGuid, Severity severity)
		{
			_stMsg = stMsg;
			_objectGuid = objectGuid;
			_severity = severity;
		}

		#region IMessage Members

		/// <summary>
		/// ProjectHandle and Position always return 0 and PositionOffset always returns -1,
		/// whatever message is held.
		/// </summary>
		public int ProjectHandle
		{
			get { return 0; }
		}

		public Guid ObjectGuid
		{
			get
			{
				return (_objectGuid);
			}
			set
			{
				_objectGuid = value;
			}
		}

		public long Position
		{
			get { return (0); }
		}

		public Int16 PositionOffset
		{
			get { return (-1); }
		}

		public Int16 Length
		{
			get
			{
				return _sLength;
			}
			set
			{
				_sLength = value;
			}
		}


		public string Text
		{
			get
			{
                return (_stMsg);
			}
			set
			{
				_stMsg = value;
			}
		}

		public Severity Severity
		{
			get
			{
                return (_severity);
			}
			set
			{
				_severity = value;
			}
		}

		#endregion

	}
}
