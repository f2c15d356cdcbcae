/*
 * Binds the focused CFC editor's SendToBack action to menus, context menus and the batch path "cfc
 * sendtoback". None of the members cache anything. Each one looks up Common.FocusedCFCEditor when
 * called, and the editor's CanSendToBack decides whether the command is available.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Moves all selected objects to the back.
	/// </summary>
	[TypeGuid("{CE0330C5-ACA3-4d2c-92D6-19BF906FA145}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_send_to_back.htm")]
	[AssociatedOnlineHelpTopic("core.CFCEditor.CFC.chm::/Send_To_Back.htm")]
	public class SendToBackCommand : IStandardCommand
	{

		//*** BATCH ***

		static readonly string[] BATCH_COMMAND = new string[] { "cfc", "sendtoback" };

		#region ICommand Members

		/// <summary>
		/// The batch syntax has no parameters, so this always returns an empty array.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[] { };
		}

		public string ToolTipText { get { return Name; } }

		/// <summary>
		/// Context menus need only a focused CFC editor. Other menus need a CFC object open for
		/// editing.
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
			get { return Strings.SendToBackCommand_Description; }
		}

		public string Name
		{
			get { return Strings.SendToBackCommand_Name; }
		}

		/// <summary>
		/// Returns false without a focused editor; otherwise it defers to CanSendToBack.
		/// </summary>
		public bool Enabled
		{
			get
			{
				CFCEditor cfcEditor = Common.FocusedCFCEditor;
				if (cfcEditor == null)
					return false;
				return cfcEditor.CanSendToBack;
			}
		}

		/// <summary>
		/// Null or non-empty arguments throw first. If no editor has focus afterwards, nothing is
		/// sent to back and no error is raised.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

			CFCEditor cfcEditor = Common.FocusedCFCEditor;
			if (cfcEditor != null)
				cfcEditor.SendToBack();
		}

		#endregion

		#region IStandardCommand Members

		public void AddedToUI()
		{
		}

		/// <summary>
		/// Resolved from an embedded icon resource each time it is read. LargeIcon uses the same
		/// icon.
		/// </summary>
		public System.Drawing.Icon SmallIcon
		{
			get { return ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.SendToBackSmall.ico"); }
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
