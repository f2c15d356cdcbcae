/*
 * Routes the focused CFC editor's ResetPins action to menus, context menus and the batch path "cfc
 * resetpins". Each member reads Common.FocusedCFCEditor when called and stores no state.
 * CanResetPins on the editor decides whether the command is enabled.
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
	/// Undoes all assignments of EN and ENO pins of selected CFC objects.
	/// </summary>
	[TypeGuid("{E254A5B9-46B4-4e09-95D2-1CBA49FB7929}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_reset_pins.htm")]
	[AssociatedOnlineHelpTopic("core.CFCEditor.CFC.chm::/Reset_Pins.htm")]
	public class ResetPinsCommand : IStandardCommand
	{
		//*** BATCH ***

		static readonly string[] BATCH_COMMAND = new string[] { "cfc", "resetpins" };

		#region ICommand Members

		/// <summary>
		/// Empty array, since the batch form takes no arguments and ExecuteBatch rejects any that
		/// are passed.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[] { };
		}

		public string ToolTipText { get { return Name; } }

		/// <summary>
		/// Shown in a context menu once a CFC editor has focus. Other menus need a CFC object being
		/// edited.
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
			get { return Strings.ResetPinsCommand_Description; }
		}

		public string Name
		{
			get { return Strings.ResetPinsCommand_Name; }
		}

		/// <summary>
		/// False with no focused editor, so the UI never calls into a missing editor.
		/// </summary>
		public bool Enabled
		{
			get
			{
				CFCEditor cfcEditor = Common.FocusedCFCEditor;
				if (cfcEditor == null)
					return false;
				return cfcEditor.CanResetPins;
			}
		}

		/// <summary>
		/// Checks the arguments before looking for an editor. Unlike the other commands in this
		/// folder, it calls ResetPins with a null argument.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

			CFCEditor cfcEditor = Common.FocusedCFCEditor;
			if (cfcEditor != null)
				cfcEditor.ResetPins(null);
		}

		#endregion

		#region IStandardCommand Members

		public void AddedToUI()
		{
		}

		/// <summary>
		/// Loaded from the embedded ResetPins icon resource on every access. LargeIcon reuses it.
		/// </summary>
		public System.Drawing.Icon SmallIcon
		{
			get { return ((IEngine) APEnvironment.Engine).ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.ResetPinsSmall.ico"); }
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
