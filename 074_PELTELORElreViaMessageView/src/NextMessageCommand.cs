using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.MessageView
{

	/// <summary>
	/// Command to select the Message following the current one.
	/// </summary>
	[TypeGuid("{126CBD4C-05DA-4ac8-94E8-8B6F8BFF23A7}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_next_message.htm")]
    [AssociatedOnlineHelpTopic("core.MessageView.MessageView.chm::/next_message.htm")]
    public class NextMessageCommand : IStandardCommand
	{
		#region Fields and Constants

        /// <summary>
        /// The batch form is "messages next"; the array is shared and must not be modified.
        /// </summary>
        static readonly string[] BATCH_COMMAND = new string[] { "messages", "next" };
        		#endregion
		#region IBatchableCommand Members

		/// <summary>
		/// Create Batch Arguments
		/// </summary>
		/// <returns>array of arguments</returns>
		public string[] CreateBatchArguments()
		{
			return new string[]{};
		}

		#endregion

		#region ICommand Members

		/// <summary>
		/// This command's ToolTipText is the same as Name.
		/// </summary>
		public string ToolTipText
		{
			get { return this.Name; }
		}

		/// <summary>
		/// Commands counts as visible when it is a command from the window menu or message view has focus.
		/// </summary>
		/// <param name="bContextMenu">is context menu</param>
		/// <returns>true for the window menu, otherwise whether the message view has focus</returns>
		public bool IsVisible(bool bContextMenu)
		{
            if (!bContextMenu)
            {
                return true;
            }
			// Context menus show it only while the MessageView is active.
			return Common.IsMessageViewFocused;
		}

		/// <summary>
		///  This command has no large icon.
		/// </summary>
		public System.Drawing.Icon LargeIcon
		{
			get { return null; }
		}

		/// <summary>
		/// Description is "Select the Message following the current one."
		/// </summary>
		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NextMessageCommand_Description"); }
		}

		/// <summary>
		/// Name is "Ne&xt Message"
		/// </summary>
		public string Name
		{
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NextMessageCommand_Name"); }
		}

		/// <summary>
		/// Command is Enabled if there is a MessageView with messages, and the current message is not the last message.
		/// </summary>
		public bool Enabled
		{
			get
			{
                MessageView view = Common.TheMessageView;
                // CanNextMessage decides whether a following message exists; a missing view
                // disables the command.
                return view == null ? false : view.CanNextMessage();
			}
		}

		/// <summary>
		/// Execute command as batch command.
		/// </summary>
		/// <param name="arguments">array of arguments</param>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
			{
				throw new ArgumentNullException("arguments");
			}
			if(arguments.Length != 0)
			{
				// The command takes no arguments.
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			}
			if (APEnvironment.Engine.Frame == null)
			{
				throw new BatchInteractiveException(BatchCommand);
			}
			// The view is opened or reused before stepping, so a closed list is opened first.
			MessageView view = APEnvironment.Engine.Frame.OpenView(MessageViewFactory.TypeGuid, null) as MessageView;
			if (view != null)
			{
				view.NextMessage();
			}
		}

		/// <summary>
		/// This does nothing.
		/// </summary>
		public void AddedToUI()
		{
		}

		/// <summary>
		///  This command has no small icon.
		/// </summary>
		public System.Drawing.Icon SmallIcon
		{
			get { return null; }
		}

		/// <summary>
		/// This does nothing.
		/// </summary>
		public void RemovedFromUI()
		{
		}

		/// <summary>
		/// Category guid should be MessageViewCommandCategory.Guid
		/// </summary>
		public Guid Category
		{
			get { return MessageViewCommandCategory.Guid; }
		}

        #endregion

        #region BatchableCommand Members

        /// <summary>
        /// Gets the batch command.
        /// </summary>
        /// <value>The batch command.</value>
        public string[] BatchCommand
        {
            get { return NextMessageCommand.BATCH_COMMAND; }
        }

        #endregion
	}
}
