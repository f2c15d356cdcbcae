using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Drawing;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.MessageView
{
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.LibManEditor;

	/// <summary>
	/// Command to go to the source position of the current Message.
	/// </summary>
	[TypeGuid("{15D4C1AB-A1F4-44f4-BB71-A46B8B7355DB}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_go_to_source_position.htm")]
    [AssociatedOnlineHelpTopic("core.MessageView.MessageView.chm::/go_to_source_position.htm")]
	public class GoToSourcePositionCommand : IStandardCommand
	{
		#region Fields and Constants

        /// <summary>
        /// The batch form is "messages gotosourcepos"; the array is shared and must not be
        /// modified.
        /// </summary>
        static readonly string[] BATCH_COMMAND = new string[] { "messages", "gotosourcepos" };

		#endregion
		#region IBatchableCommand Members

		/// <summary>
		/// Create Batch Arguments
		/// </summary>
		/// <returns>array of arguments</returns>
		public string[] CreateBatchArguments()
		{
			return new string[] {};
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
		/// Commands counts as visible when it is a command from the window menu.
		/// else message view has focus
		/// </summary>
		/// <param name="bContextMenu">is context menu</param>
		/// <returns>true for the window menu, otherwise whether the message view has focus</returns>
		public bool IsVisible(bool bContextMenu)
		{
            if (!bContextMenu)
            {
                return true;
            }
			// In a context menu the command appears only while the MessageView is the active view.
			return Common.IsMessageViewFocused;
		}

		/// <summary>
		///  This command has no large icon.
		/// </summary>
		public System.Drawing.Icon LargeIcon
		{
			// Returns SmallIcon, which is always null here.
			get { return this.SmallIcon; }
		}

		/// <summary>
		/// Description is "Go to the source position of the current Message."
		/// </summary>
		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GoToSourcePositionCommand_Description"); }
		}

		/// <summary>
		/// Name is "G&o to Source Position"
		/// </summary>
		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GoToSourcePositionCommand_Name"); }
		}

		/// <summary>
		/// Command is Enabled if there is a MessageView with a selected Message.
		/// </summary>
		public bool Enabled
		{
			get
			{
                MessageView view = Common.TheMessageView;
                // Disabled when no MessageView is open, so Enabled never touches a null view.
                return view == null ? false : view.CanGotoSourcePosition();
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
            // Any argument is rejected; CreateBatchArguments produces an empty array to match.
            if( arguments.Length != 0 )
            {
                throw new BatchTooManyArgumentsException( BatchCommand, arguments.Length, 0 );
            }
			if (APEnvironment.Engine.Frame == null)
			{
                throw new BatchInteractiveException(BatchCommand);
            }
			// Opening the view first means the command also works when the list is closed; a
			// non-MessageView result is ignored.
			MessageView view = APEnvironment.Engine.Frame.OpenView(MessageViewFactory.TypeGuid, null) as MessageView;
            if (view != null)
            {
                view.GotoSourcePosition();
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
			// Shares the MessageViewCommandCategory guid with next and previous message.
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
            get { return GoToSourcePositionCommand.BATCH_COMMAND; }
        }

        #endregion

	}
}
