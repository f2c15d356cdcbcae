using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// A message of the EtherCAT part about a device object; the position is the object position
	/// that a double click on the message jumps to.
	/// </summary>
	public class EtherCATMessage : IMessage
	{
		public EtherCATMessage(string stMessage, Severity severity, Guid objectGuid)
			: this(stMessage, severity, objectGuid, -1)
		{
		}

		public EtherCATMessage(string stMessage, Severity severity, Guid objectGuid, int nPosition)
		{
			_stMessage = stMessage;
			_severity = severity;
			_objectGuid = objectGuid;
			_lPosition = nPosition;
		}

		public string Text
		{
			get { return _stMessage; }
		}

		public short Length
		{
			get { return 0; }
		}

		public short PositionOffset
		{
			get { return 0; }
		}

		public long Position
		{
			get { return _lPosition; }
		}

		public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		public int ProjectHandle
		{
			get
			{
				var primary = APEnvironment.Engine.Projects.PrimaryProject;
				return primary == null ? -1 : primary.Handle;
			}
		}

		public Severity Severity
		{
			get { return _severity; }
		}

		string _stMessage;
		Severity _severity;
		Guid _objectGuid;
		long _lPosition;
	}

	/// <summary>The message category of the EtherCAT part's online and configuration messages.</summary>
	[TypeGuid("{9CC8B140-8EAA-476D-872D-68D1C65F8212}")]
	public class EtherCATMessageCategory : IMessageCategory
	{
		static EtherCATMessageCategory s_instance = new EtherCATMessageCategory();

		public static IMessageCategory Instance
		{
			get { return s_instance; }
		}

		public string Text
		{
			get { return "EtherCAT"; }
		}
	}

	/// <summary>The message category of the device description (ESI) import.</summary>
	[TypeGuid("{BD4EB4C6-6D8E-4471-B501-F5C4EBC9D049}")]
	public class ESIMessageCategory : IMessageCategory
	{
		static ESIMessageCategory s_instance = new ESIMessageCategory();

		public static IMessageCategory Instance
		{
			get { return s_instance; }
		}

		public string Text
		{
			get { return "EtherCAT ESI"; }
		}
	}
}
