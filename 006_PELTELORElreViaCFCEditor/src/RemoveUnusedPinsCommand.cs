/*
 * Makes the focused CFC editor's RemoveUnusedPins action available from menus, context menus and
 * the batch path "cfc removeunusedpins". The command holds nothing between calls. Enablement asks
 * the editor's CanRemoveUnusedPins, and execution calls RemoveUnusedPins on the editor that has
 * focus at that moment. If no editor has focus, the command is disabled and batch execution does
 * nothing.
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
	/// This command removes all unused pins of input/output variables and blocks with unconnected EN/ENO pins.
	/// </summary>
	[TypeGuid("{C812F0EE-5F4E-4de8-BBEA-0C620EFF4A96}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_remove_unused_pins.htm")]
	[AssociatedOnlineHelpTopic("core.CFCEditor.CFC.chm::/Remove_unused_pins.htm")]
	public class RemoveUnusedPinsCommand : IStandardCommand
	{

		//*** BATCH ***

		static readonly string[] BATCH_COMMAND = new string[] { "cfc", "removeunusedpins" };

		#region ICommand Members

		/// <summary>
		/// Always empty, which matches the zero-argument rule enforced in ExecuteBatch.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[] { };
		}

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return CFCCommandCategory.TypeGuid; }
		}

		public string Name
		{
			get { return Strings.RemoveUnusedPinsCommand_Name; }
		}

		public string Description
		{
			get { return Strings.RemoveUnusedPinsCommand_Description; }
		}

		public string ToolTipText
		{
			get { return Name; }
		}

		/// <summary>
		/// Read from an embedded icon resource through the engine on each access. LargeIcon hands
		/// back this same icon.
		/// </summary>
		public System.Drawing.Icon SmallIcon
		{
			get { return ((IEngine) APEnvironment.Engine).ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.RemoveUnusedPinsSmall.ico"); }
		}

		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public bool Enabled
		{
			get
			{
				CFCEditor cfcEditor = Common.FocusedCFCEditor;
				if (cfcEditor == null)
					return false;
				return cfcEditor.CanRemoveUnusedPins;
			}
		}

		/// <summary>
		/// Context menus show the entry with any focused CFC editor. Elsewhere, visibility depends
		/// on whether a CFC object is being edited.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			if (bContextMenu)
				return Common.FocusedCFCEditor != null;
			return Common.IsEditingCFCObject;
		}

		#endregion

		#region ICommand Members

		public string[] BatchCommand { get { return BATCH_COMMAND; } }

		/// <summary>
		/// Null throws ArgumentNullException and any argument throws
		/// BatchTooManyArgumentsException, both before the editor lookup.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

			CFCEditor cfcEditor = Common.FocusedCFCEditor;
			if (cfcEditor != null)
				cfcEditor.RemoveUnusedPins();
		}

		#endregion
	}
}
