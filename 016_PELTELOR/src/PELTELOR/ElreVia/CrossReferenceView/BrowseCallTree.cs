using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CrossReferenceView
{
	#region documentation

	/// <summary>
	/// <para>
	/// This commands opens the Call Tree View and sets its context information for the selection.
	/// </para>
	/// </summary>

	#endregion
	[TypeGuid("{3f4567d6-13e3-463c-8c7c-6edfefe488a4}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_view_call_tree.htm")]
	public class BrowseCallTree : IStandardCommand
	{
		/// <summary>
		/// Batch command path "browse calltree"; scripts refer to the command by these words, so
		/// they must stay unchanged.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = {"browse", "calltree"};

		#region ICommand Members

		/// <summary>
		/// Is called after the command is added to the UI.
		/// </summary>
		public void AddedToUI()
		{
		}

		/// <summary>
		/// Is called before the command is removed from the UI. 
		/// </summary>
		public void RemovedFromUI()
		{
		}

		/// <summary>
		/// the id of the command category.
		/// </summary>
		public Guid Category
		{
			get { return Common.GUID_BROWSINGCOMMANDCATEGORY; }
		}

		/// <summary>
		/// Name of the command (displayed e.g. in menu)
		/// </summary>
		public string Name
		{
			get { return Strings.BrowseCallTreeCommandName; }
		}

		/// <summary>
		/// Descriptuon o the command (displayed e.g. in dialog help)
		/// </summary>
		public string Description
		{
			get { return Strings.BrowseCallTreeCommandDescription; }
		}

		/// <summary>
		/// the tool tip text.
		/// </summary>
		public string ToolTipText
		{
			get { return Name; }
		}

		/// <summary>
		/// Icon delivered by the command e.g. placed in the particular button
		/// </summary>
		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CrossReferenceView.Resources.CallTreeSmall.ico"); }
		}

		/// <summary>
		/// Large icon as needed
		/// </summary>
		public Icon LargeIcon
		{
			get { return SmallIcon;	}
		}

		/// <summary>
		/// determines if the command is enabled or not
		/// </summary>
		public bool Enabled
		{
			// Uses the context-menu rule, so the command is disabled in any place while nothing
			// usable is selected.
			get { return IsVisible(true); }
		}

		/// <summary>
		/// Checks if the command is enabled in the current context
		/// </summary>
		/// <param name="bContextMenu">true if the command will be placed in a context menu,
		/// false if it will be placed in a toolbar / menu.</param>
		/// <returns>Is the commands displayed?</returns>
		public bool IsVisible(bool bContextMenu)
		{
			// commands for context menu
			if (!bContextMenu)
				return true;

			IExpression6 rootExpre;
			string keyword;
			Guid deviceId;
			IIdentifierInfo[] context;
			// Fills the locals from the current editor selection; only the expression and keyword
			// decide visibility.
			Common.GetSelection(out rootExpre, out keyword, out deviceId, out context);

			// Shown in a context menu only when the selection yields an expression or a keyword.
			return rootExpre != null || keyword != null;
		}

		#endregion ICommand Members

		#region IStandardCommand Members

		#region Batch command

		/// <summary>
		/// Returns the batch parameters that are necessary to specify this command
		/// </summary>
		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		/// <summary>
		/// Executes the command with the batch arguments. (Opens the call tree view and updates the content.)
		/// </summary>
		/// <param name="arguments">array of parameters</param>
		/// <exception cref="BatchTooManyArgumentsException">Thrown when too many arguments are specified </exception>
		/// <exception cref="BatchInteractiveException">Thrown when command cannot be ececuted as batch command</exception>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			// No arguments are accepted; the exception reports the count given against the allowed
			// zero.
			if (arguments.Length > 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			// Opening the call tree needs the main window, so a run without a frame is refused as
			// interactive-only.
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);
			
			// Same flow as the cross reference command, differing only in the view id that is
			// opened and filled.
			Common.UpdateContextInformationForCurrentSelection(Common.GUID_CALLTREEVIEW, false);
		}

		/// <summary>
		/// Creates the batch arguments depending on the last triggered command execution.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			// Empty to match ExecuteBatch, which rejects any argument.
			return new string[]{};
		}
		#endregion
		#endregion
	}
}
