/*
 * Wraps the focused CFC editor's move-down action as a command for menus, context menus and the
 * batch path "cfc movedown". Every member resolves Common.FocusedCFCEditor on each call and caches
 * nothing, so enablement and execution follow the editor that has focus now. The editor itself
 * decides, through CanMoveDown, whether the action is currently possible.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.CFCObject;

#region Using directives

using PELTELOR.ElreVia.Core;

#endregion

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Lowers all selected objects by one line.
	/// </summary>
	[TypeGuid("{9CEABF91-60BE-4711-A0BE-CE7E75A0FD4B}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_move_down.htm")]
	[AssociatedOnlineHelpTopic("core.CFCEditor.CFC.chm::/Move_Down.htm")]
	public class MoveDownCommand : IStandardCommand
	{

		//*** BATCH ***

		static readonly string[] BATCH_COMMAND = new string[] { "cfc", "movedown" };

		#region ICommand Members

		/// <summary>
		/// Returns an empty array to match ExecuteBatch, which accepts exactly zero arguments.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[] { };
		}

		public string ToolTipText { get { return Name; } }

		/// <summary>
		/// Context menus only require a focused CFC editor. Other menus require that a CFC object
		/// is being edited.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			if (bContextMenu)
				return Common.FocusedCFCEditor != null;
			return Common.IsEditingCFCObject;
		}

		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public string Description
		{
			get { return Strings.MoveDownCommand_Description; }
		}

		public string Name
		{
			get { return Strings.MoveDownCommand_Name; }
		}

		/// <summary>
		/// Returns false when no editor has focus, so the check never reaches a null editor.
		/// </summary>
		public bool Enabled
		{
			get
			{
				CFCEditor cfcEditor = Common.FocusedCFCEditor;
				if (cfcEditor == null)
					return false;
				return cfcEditor.CanMoveDown;
			}
		}

		/// <summary>
		/// Null or non-empty arguments throw before any editor is looked up. After that, a missing
		/// editor makes the call a silent no-op.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

			CFCEditor cfcEditor = Common.FocusedCFCEditor;
			if (cfcEditor != null)
				cfcEditor.MoveDown();
		}

		#endregion

		#region IStandardCommand Members

		public void AddedToUI()
		{
		}

		/// <summary>
		/// Loaded from an embedded resource through the engine's resource manager on every access.
		/// LargeIcon reuses it.
		/// </summary>
		public System.Drawing.Icon SmallIcon
		{
			get { return ((IEngine) APEnvironment.Engine).ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.MoveDownSmall.ico"); }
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
