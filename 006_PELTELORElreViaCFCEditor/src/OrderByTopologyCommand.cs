/*
 * Offers the focused CFC editor's OrderByTopology action as a command for menus, context menus and
 * the batch path "cfc order topology". Like its sibling commands, it keeps no state. Every call
 * goes through Common.FocusedCFCEditor, and the editor's CanOrderByTopology decides whether the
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
	/// Computes CFC Z indices for topology mode according to the 
	/// current object positions.
	/// </summary>
	[TypeGuid("{31A3F1E1-57D8-4c4c-8777-E78117F272DF}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_order_by_topology.htm")]
	[AssociatedOnlineHelpTopic("core.CFCEditor.CFC.chm::/Order_By_Topology.htm")]
	public class OrderByTopologyCommand : IStandardCommand
	{

		//*** BATCH ***

		static readonly string[] BATCH_COMMAND = new string[] { "cfc", "order", "topology" };

		#region ICommand Members

		/// <summary>
		/// Empty, since ExecuteBatch allows no arguments at all.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[] { };
		}

		public string ToolTipText { get { return Name; } }

		/// <summary>
		/// A focused CFC editor suffices for the context menu. Other menus check whether a CFC
		/// object is being edited.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			if (bContextMenu)
				return Common.FocusedCFCEditor != null;
			return Common.IsEditingCFCObject;
		}

		/// <summary>
		/// No icon is available at either size, because SmallIcon returns null.
		/// </summary>
		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public string Description
		{
			get { return Strings.OrderByTopologyCommand_Description; }
		}

		public string Name
		{
			get { return Strings.OrderByTopologyCommand_Name; }
		}

		/// <summary>
		/// Returns false when nothing is focused; otherwise CanOrderByTopology decides.
		/// </summary>
		public bool Enabled
		{
			get
			{
				CFCEditor cfcEditor = Common.FocusedCFCEditor;
				if (cfcEditor == null)
					return false;
				return cfcEditor.CanOrderByTopology;
			}
		}

		/// <summary>
		/// Validation comes first, so null or extra arguments throw even with no editor. Valid
		/// input and no focused editor give a silent no-op.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

			CFCEditor cfcEditor = Common.FocusedCFCEditor;
			if (cfcEditor != null)
				cfcEditor.OrderByTopology();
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
