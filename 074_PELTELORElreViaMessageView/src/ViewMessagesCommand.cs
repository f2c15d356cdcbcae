using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.MessageView
{
	/// <summary>
	/// Command to open the MessageView.
	/// </summary>
	[TypeGuid("{AC4E98FE-8FF9-4055-8002-93A451800BAC}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_messages.htm")]
    [AssociatedOnlineHelpTopic("core.MessageView.View.chm::/Messages.htm")] 
    public class ViewMessagesCommand : IStandardCommand
	{
		#region Fields and Constants
        
		/// <summary>
		/// The frame groups this command with the other view-opening commands under this category
		/// guid.
		/// </summary>
		private static readonly Guid GUID_VIEWCOMMANDCATEGORY = new Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");
        /// <summary>
        /// The batch form is "view messages"; the array is shared, so callers must not modify it.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "view", "messages" };
		#endregion

		#region IBatchableCommand Members

		/// <summary>
		/// Create batch arguments to run this command from command line.
		/// </summary>
		/// <returns>Batch arguments.</returns>
		public string[] CreateBatchArguments()
		{
			// The command takes no arguments, so an empty array is the full batch form.
			return new string[] { };
		}

		#endregion

		#region ICommand Members

		/// <summary>
		/// This command's ToolTipText is the same as Name.
		/// </summary>
		public string ToolTipText
		{
			get { return Name; }
		}

		/// <summary>
		/// Commands counts as visible when it is a command from the window menu.
		/// </summary>
		/// <param name="bContextMenu">is context menu</param>
		/// <returns>true if not requested for a context menu</returns>
		public bool IsVisible(bool bContextMenu)
		{
			// Only offered in the window menu, never in a context menu.
			return !bContextMenu;
		}

		/// <summary>
		/// Always Enabled is true.
		/// </summary>
		public bool Enabled
		{
			get { return true; }
		}

		/// <summary>
		/// Execute this command as batch command.
        /// Shows the MessageView tool window.
		/// </summary>
		/// <param name="arguments">array of arguments</param>
		public void ExecuteBatch(string[] arguments)
		{
            // The checks run in this order, so a null array fails before the argument count is
            // read.
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }
            // Without a frame there is no window to open, so batch runs without a user interface
            // are rejected.
            if (APEnvironment.Engine.Frame == null)
            {
                throw new BatchInteractiveException(BatchCommand);
            }
            // OpenView may return an existing MessageView; activating it brings it to the front.
            IView view = APEnvironment.Engine.Frame.OpenView(MessageViewFactory.TypeGuid, null);
            if (view != null)
            {
                APEnvironment.Engine.Frame.ActiveView = view;
            }
		}

		/// <summary>
		/// This does nothing.
		/// </summary>
		public void AddedToUI()
		{
		}

		/// <summary>
		/// This does nothing.
		/// </summary>
		public void RemovedFromUI()
		{
		}

		/// <summary>
		/// Category guid is the view command category.
		/// </summary>
		public Guid Category
		{
			get { return ViewMessagesCommand.GUID_VIEWCOMMANDCATEGORY; }
		}

		/// <summary>
		///  The large icon is the same as the small icon.
		/// </summary>
		public Icon LargeIcon
		{
			// No separate large icon is loaded; the toolbar gets the small one.
			get { return this.SmallIcon; }
		}

		/// <summary>
		/// Description is "Shows the MessageView tool window."
		/// </summary>
		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MessageView_Description"); }
		}

		/// <summary>
		/// Name is "Messa&ges"
		/// </summary>
		public string Name
		{
            get 
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MessageView_Caption");
            }
		}

		/// <summary>
		/// This command's small icon is a 16x16 pixel image from the message window.
		/// </summary>
		public Icon SmallIcon
		{
            get
            {
                string file = "PELTELOR.ElreVia.MessageView.Resources.MessageViewSmall.ico";
                // The resource name must match the embedded icon's full namespace path or no icon
                // is found.
                Icon icon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), file);
                return icon;
            }
		}

		#endregion

        #region BatchableCommand Members

        /// <summary>
        /// Gets the batch command.
        /// </summary>
        /// <value>The batch command.</value>
        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        #endregion

	}
}
