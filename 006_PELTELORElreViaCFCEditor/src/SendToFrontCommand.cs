/*
 * Binds the focused CFC editor's SendToFront action to menus, context menus and the batch path
 * "cfc sendtofront". No state is kept here. Availability comes from the editor's CanSendToFront,
 * and execution calls SendToFront on whichever editor has focus when it runs.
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
	/// Moves all selected objects to the front.
	/// </summary>
	[TypeGuid("{E10D8193-FCE7-4685-A814-98845ABD5655}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_send_to_front.htm")]
	[AssociatedOnlineHelpTopic("core.CFCEditor.CFC.chm::/Send_To_Front.htm")]
	public class SendToFrontCommand : IStandardCommand
	{

		//*** BATCH ***

		static readonly string[] BATCH_COMMAND = new string[] { "cfc", "sendtofront" };

		#region ICommand Members

		/// <summary>
		/// Empty, in line with ExecuteBatch, which insists on zero arguments.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[] { };
		}

		public string ToolTipText { get { return Name; } }

		/// <summary>
		/// Any focused CFC editor makes the context-menu entry visible. Other menus depend on
		/// whether a CFC object is being edited.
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
			get { return Strings.SendToFrontCommand_Description; }
		}

		public string Name
		{
			get { return Strings.SendToFrontCommand_Name; }
		}

		/// <summary>
		/// False when nothing has focus. Otherwise the editor decides whether a send to front is
		/// currently possible.
		/// </summary>
		public bool Enabled
		{
			get
			{
				CFCEditor cfcEditor = Common.FocusedCFCEditor;
				if (cfcEditor == null)
					return false;
				return cfcEditor.CanSendToFront;
			}
		}

		/// <summary>
		/// Throws for null and for any supplied argument, checking both before the editor is looked
		/// up. A missing editor turns the call into a no-op.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

			CFCEditor cfcEditor = Common.FocusedCFCEditor;
			if (cfcEditor != null)
				cfcEditor.SendToFront();
		}

		#endregion

		#region IStandardCommand Members

		public void AddedToUI()
		{
		}

		/// <summary>
		/// Fetched through the engine's resource manager from an embedded resource on every access.
		/// LargeIcon returns it too.
		/// </summary>
		public System.Drawing.Icon SmallIcon
		{
			get { return ((IEngine) APEnvironment.Engine).ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.SendToFrontSmall.ico"); }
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
