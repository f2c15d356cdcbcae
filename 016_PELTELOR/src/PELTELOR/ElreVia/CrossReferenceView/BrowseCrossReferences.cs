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
	/// This commands opens the Cross Reference View and sets its context information for the selection.
	/// </para>
	/// </summary>

	#endregion
	[TypeGuid("{2d499d13-af93-43b4-afda-e98349935b51}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_browse_cross_references.htm")]
	[AssociatedOnlineHelpTopic("core.CrossReferenceView.View.chm::/Cross_Reference_View.htm")]
	public class BrowseCrossReferences : IStandardCommand
	{
		/// <summary>
		/// These two words are the batch command path, so a batch script runs this command as
		/// "browse crossreferences"; changing them breaks existing scripts.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = {"browse", "crossreferences"};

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
			get { return Strings.BrowseCrossReferencesCommandName; }
		}

		/// <summary>
		/// Description of the command (displayed e.g. in dialog help)
		/// </summary>
		public string Description
		{
			get { return Strings.BrowseCrossReferencesCommandDescription; }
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
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CrossReferenceView.Resources.CrossRefSmall.ico"); }
		}

		/// <summary>
		/// Large icon as needed
		/// </summary>
		public Icon LargeIcon
		{
			// The same icon serves both sizes.
			get { return SmallIcon; }
		}

		/// <summary>
		/// determines if the command is enabled or not
		/// </summary>
		public bool Enabled
		{
			// Enabled applies the stricter context-menu rule even when the command sits in a menu
			// or toolbar, so it is greyed out without a usable selection.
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

			// The four locals receive the current editor selection; none is initialised because
			// the call assigns them through out parameters.
			IExpression6 rootExpre;
			string keyword;
			Guid deviceId;
			IIdentifierInfo[] context;
			// Only the expression and keyword outputs are used here; device id and context are
			// required by the signature.
			Common.GetSelection(out rootExpre, out keyword, out deviceId, out context);

			// The command shows in a context menu only when the selection resolves to an
			// expression or a keyword, so it is hidden on empty space or comments.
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
		/// Executes the command with the batch arguments. (Opens the cross reference view dockable and updatesthe content.)
		/// </summary>
		/// <param name="arguments">array of parameters</param>
		/// <exception cref="BatchTooManyArgumentsException">Thrown when too many arguments are specified </exception>
		/// <exception cref="BatchInteractiveException">Thrown when command cannot be ececuted as batch command</exception>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			// The command takes no arguments; any extra argument is rejected with the count found
			// and the count allowed (zero).
			if (arguments.Length > 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			// Without a main window there is no view to open, so running headless fails with an
			// interactive-only error rather than doing nothing.
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);
			
			// The second argument is false here; the view is opened for the current selection
			// using the cross reference view id.
			Common.UpdateContextInformationForCurrentSelection(Common.GUID_CROSSREFERENCEVIEW, false);
		}

		/// <summary>
		/// Creates the batch arguments depending on the last triggered command execution.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			// Always empty because ExecuteBatch accepts no arguments; a non-empty result would be
			// rejected when replayed.
			return new string[]{};
		}

		#endregion
		#endregion
	}
}
