/*
 * Exposes the focused CFC editor's parameter-editing action as a command for menus, context menus
 * and the batch path "cfc editparameters". The class keeps no state of its own. Visibility,
 * enablement and execution each look up Common.FocusedCFCEditor at the moment they are called, so
 * the command always acts on whichever editor has focus at that time. Whether the action applies
 * is left to the editor's CanEditParameters.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.CFCObject;

using System;

#region Using directives

using PELTELOR.ElreVia.Core;

#endregion

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Retrieves the input parameter names of the selected IL or PLCopen expression and lets you edit their values directly.
	/// </summary>
	[TypeGuid("{EC69198B-62CC-4fc8-BF25-9D9B5FE0CF5E}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_edit_parameters.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/Edit_Parameters.htm")]
	[AssociatedOnlineHelpTopic("core.CFCEditor.CFC.chm::/Edit_Parameters....htm")]
	public class EditParametersCommand : IStandardCommand
	{

		//*** BATCH ***

		static readonly string[] BATCH_COMMAND = new string[] { "cfc", "editparameters" };

		#region ICommand Members

		/// <summary>
		/// Always empty, because ExecuteBatch throws for any argument count other than zero.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[] { };
		}

		public string ToolTipText { get { return Name; } }

		/// <summary>
		/// In a context menu the entry only needs a focused CFC editor. In other menus it depends
		/// on whether a CFC object is being edited.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			if (bContextMenu)
				return Common.FocusedCFCEditor != null;
			return Common.IsEditingCFCObject;
		}

		/// <summary>
		/// SmallIcon returns null, so this command has no icon at either size.
		/// </summary>
		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public string Description
		{
			get { return Strings.EditParametersCommand_Description; }
		}

		public string Name
		{
			get { return Strings.EditParametersCommand_Name; }
		}

		public bool Enabled
		{
			get
			{
				CFCEditor cfcEditor = Common.FocusedCFCEditor;
				if (cfcEditor == null)
					return false;
				return cfcEditor.CanEditParameters;
			}
		}

		/// <summary>
		/// The argument checks run before the editor lookup, so a bad call throws even when no
		/// editor has focus. A valid call with no focused editor does nothing.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

			CFCEditor cfcEditor = Common.FocusedCFCEditor;
			if (cfcEditor != null)
				cfcEditor.EditParameters();
		}

		#endregion

		#region IStandardCommand Members

		public void AddedToUI()
		{
		}

		public System.Drawing.Icon SmallIcon
		{
			get { return null; }
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return CFCCommandCategory.TypeGuid; }
		}

		#endregion

		#region ICommand Members


		public string[] BatchCommand { get { return BATCH_COMMAND; } }

		#endregion
	}
}
