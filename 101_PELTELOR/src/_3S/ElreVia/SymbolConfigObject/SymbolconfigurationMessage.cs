using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.StructuredView;
using _3S.ElreVia.Core.Undo;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.Core.Project;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia;
using _3S.ElreVia.Utilities.FileSystem;

namespace _3S.ElreVia.SymbolConfigObject {
    [TypeGuid("{CAD0ACEB-BA9C-4375-BBC0-014711D3B1F2}"), StorageVersion("3.3.0.0")]
    public class SymbolconfigurationMessage : GenericObject2, IMessage {
		private string _stMsg;
		private Guid _objectGuid;
		private Severity _severity;
        private Int16 _sLength;

        /// <summary>
        /// Parameterless constructor kept so the object can be created empty and filled through its
        /// setters.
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
		/// Always 0: the message is not tied to a project handle.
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

		/// <summary>
		/// Position 0 and offset -1 mark the message as having no location inside a source text.
		/// </summary>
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
