/*
 * A message for the project's message storage, tied to the primary project when one exists and
 * otherwise to handle -1. The constructors differ only in severity and object: the text-only form
 * passes a fixed severity value and no object. The explicit IMessage members forward to the base
 * values.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Summary description for VisualMessage.
	/// </summary>
	internal class VisualMessage : MessageStorageMessage, IMessage
	{
		public VisualMessage(string stText) : base(ProjectHandleIntern, Guid.Empty, stText, 16, 0, 0, 0)
		{
		}
		public VisualMessage(Severity sev, string stText) : base(ProjectHandleIntern, Guid.Empty, stText, (int)sev, 0, 0, 0)
		{
		}
		public VisualMessage(Severity sev, string stText, Guid objGuid) : base(ProjectHandleIntern, objGuid, stText, (int)sev, 0, 0, 0)
		{
		}

		public Severity Severity
		{
			get
			{
				return (Severity)SeverityInt;
			}
		}

		/// <summary>
		/// Evaluated at construction. It falls back to -1 when there is no project collection or no
		/// primary project.
		/// </summary>
		private static int ProjectHandleIntern
		{
			get
			{
				if(APEnvironment.Engine.Projects != null && APEnvironment.Engine.Projects.PrimaryProject != null)
					return APEnvironment.Engine.Projects.PrimaryProject.Handle;
				else
					return -1;
			}
		}

		#region IMessage Members

		int IMessage.ProjectHandle
		{
			get
			{
				return base.ProjectHandle;
			}
		}

		Guid IMessage.ObjectGuid
		{
			get
			{
				return base.ObjectGuid;
			}
		}

		long IMessage.Position
		{
			get
			{
				return base.Position;
			}
		}

		short IMessage.PositionOffset
		{
			get
			{
				return base.PositionOffset;
			}
		}

		short IMessage.Length
		{
			get
			{
				return base.Length;
			}
		}

		string IMessage.Text
		{
			get
			{
				return base.Text;
			}
		}

		#endregion
	}
}
