/*
 * Offers the focused CFC editor's OrderByDataFlow action as a command for menus, context menus and
 * the three-word batch path "cfc order dataflow". State is never held here. Each member looks up
 * Common.FocusedCFCEditor when called, and CanOrderByDataFlow on that editor controls whether the
 * command is enabled.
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
	/// Computes CFC Z idices for data flow mode accoprding to the 
	/// current object positions.
	/// </summary>
	[TypeGuid("{48ECDF88-05EC-4b1f-8C25-4259CBFDCD75}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_order_by_dataflow.htm")]
	[AssociatedOnlineHelpTopic("core.CFCEditor.CFC.chm::/Order_By_Data_Flow.htm")]
	public class OrderByDataFlowCommand : IStandardCommand
	{

		//*** BATCH ***

		static readonly string[] BATCH_COMMAND = new string[] { "cfc", "order", "dataflow" };

		#region ICommand Members

		/// <summary>
		/// The batch form has no arguments, so this is always an empty array, matching the
		/// zero-length check in ExecuteBatch.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[] { };
		}

		public string ToolTipText { get { return Name; } }

		/// <summary>
		/// Visible in a context menu whenever a CFC editor has focus. In other menus it needs a CFC
		/// object open for editing.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			if (bContextMenu)
				return Common.FocusedCFCEditor != null;
			return Common.IsEditingCFCObject;
		}

		/// <summary>
		/// SmallIcon is null here, so neither size has an icon.
		/// </summary>
		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public string Description
		{
			get { return Strings.OrderByDataFlowCommand_Description; }
		}

		public string Name
		{
			get { return Strings.OrderByDataFlowCommand_Name; }
		}

		/// <summary>
		/// False without a focused editor; otherwise the result comes straight from the editor.
		/// </summary>
		public bool Enabled
		{
			get
			{
				CFCEditor cfcEditor = Common.FocusedCFCEditor;
				if (cfcEditor == null)
					return false;
				return cfcEditor.CanOrderByDataFlow;
			}
		}

		/// <summary>
		/// Throws on null or on one or more arguments, before checking for an editor. If no editor
		/// has focus, the ordering step is skipped without error.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

			CFCEditor cfcEditor = Common.FocusedCFCEditor;
			if (cfcEditor != null)
				cfcEditor.OrderByDataFlow();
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
