using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.FileCommands.Properties;

namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>
	/// File merge message category.
	/// </summary>
	[TypeGuidAttribute("{AFDB3B27-D3E9-4e8f-8A99-F10C45AE7715}")]
	public class FileMergeMessageCategory
		: IMessageCategory
	{
		/// <summary>
		/// Icon
		/// </summary>
		/// <value>Associated icon.</value>
		public Icon Icon
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Text
		/// </summary>
		/// <value>Associated text.</value>
		public string Text
		{
			get
			{
				return Properties.Resources.MergeProject;
			}
		}
	}

	/// <summary>
	/// File merge message.
	/// </summary>
	public class FileMergeMessage
		: IMessage
	{
		#region Construction

		/// <summary>
		/// Constructs a new message.
		/// </summary>
		/// <param name="args">Paste node event arguments.</param>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "The arguments value is only passed to another function.")]
		public FileMergeMessage(StructuredViewPasteNodeEventArgs args)
		{
			// args is kept, not copied into fields. Severity and Text read it, and the project,
			// each time they are asked.
			if (args == null)
				throw new ArgumentNullException("args");
			_args = args;
		}

		#endregion

		#region IMessage Members

		#region Implementation of the Properties of the IMessage Interface

		/// <summary>
		/// Length
		/// </summary>
		/// <value>Solution error path length: always <c>0</c>.</value>
		public short Length
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Position
		/// </summary>
		/// <value>Solution error position in file: always <c>-1</c>.</value>
		public long Position
		{
			get
			{
				// A position of -1 with length 0 means the message points to no place in a file.
				return -1;
			}
		}

		/// <summary>
		/// Severity
		/// </summary>
		/// <returns>Text or error severity.</returns>
		public Severity Severity
		{
			get
			{
				// Any exception recorded for the pasted object makes this an error. Otherwise it
				// is plain text.
				if (_args.Exception == null)
					return Severity.Text;
				else
					return Severity.Error;
			}
		}

		/// <summary>
		/// Object GUID
		/// </summary>
		/// <value>Guid of the relevant object. Always empty.</value>		
		public Guid ObjectGuid
		{
			get
			{
				return Guid.Empty;
			}
		}
		/// <summary>
		/// PositionOffset
		/// </summary>
		/// <value>Always <c>0</c>.</value>
		public short PositionOffset
		{
			get
			{
				return 0;
			}
		}
		#endregion

		#region Implementation of the Methods of the IMessage Interface

		/// <summary>
		/// Text
		/// </summary>
		/// <value>The associated text.</value>
		public string Text
		{
			get
			{				
				string stName;
				// The full name from the primary project is used when the object exists there.
				// Otherwise the name carried by the event is used. A primary project must be open.
				if (APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, _args.ObjectGuid))
					stName = APEnvironment.ObjectMgr.GetFullName(APEnvironment.Engine.Projects.PrimaryProject.Handle, _args.ObjectGuid);
				else
					stName = _args.Name;

				if (_args.Exception == null)
                    return string.Format(CultureInfo.CurrentCulture, Properties.Resources.MergedObject, stName);
				else
                    return string.Format(CultureInfo.CurrentCulture, Properties.Resources.ErrorMergingObject, 
                                         stName, _args.Exception.Message);
			}
		}	

		/// <summary>
		/// ProjectHandle
		/// </summary>
		/// <value>Always <c>-1</c>.</value>
		public int ProjectHandle
		{
			get
			{
				// Not tied to a project handle, although Text looks the object up in the primary
				// project.
				return -1;
			}
		}
		#endregion

		#endregion
		#region Implementation

		private StructuredViewPasteNodeEventArgs _args;
		#endregion
	}
}
