using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Like an <see cref="InputAssistantTextBoxTreeTableViewEditorBase"/>, however each node is ask for the object where
	/// the visualization that contains the node is stored.
	/// </summary>
	public class InputAssistantTextBoxTreeTableViewEditorSearchObjectIdByParents : InputAssistantTextBoxTreeTableViewEditorBase
	{
		/// <summary>
		/// One instance is shared by all cells, so the object id is stored per edit and reset in
		/// AcceptEdit.
		/// </summary>
		public static InputAssistantTextBoxTreeTableViewEditorSearchObjectIdByParents Singleton
			= new InputAssistantTextBoxTreeTableViewEditorSearchObjectIdByParents ();

		private Guid _gdObject;
		private int _nProjectHandle;
		
		protected override Guid ObjectGuid
		{
			get
			{
				return _gdObject;
			}
		}

		protected override int ProjectHandle
		{
			get
			{
				return _nProjectHandle;
			}
		}
		
		public override Control BeginEdit (TreeTableViewNode node, int nColumnIndex,
			char cImmediate, ref bool bEditComplete)
		{
			// Must run before the base call, which reads ObjectGuid and ProjectHandle to build the
			// editor.
			DetermineObjectId (node);
			
			return base.BeginEdit (node, nColumnIndex, cImmediate, ref bEditComplete);
		}
		
		public override object AcceptEdit (TreeTableViewNode node, Control control)
		{
			// Reset, so that we do not interfere with other cells
			_gdObject = Guid.Empty;
			// A handle of -1 together with an empty guid means no object is set.
			_nProjectHandle = -1;
			
			return base.AcceptEdit (node, control);
		}

		
		/// <summary>
		/// If no visualization node is found, the values from the last reset stay in place.
		/// </summary>
		private void DetermineObjectId (TreeTableViewNode node)
		{			
			UpdateFrameParametersNodeBase nodeBase	= node.View.GetModelNode (node) as UpdateFrameParametersNodeBase;
			
			if (null != nodeBase) {
				UpdateFrameParametersVisuNode nodeAssociatedVisu	= UpdateFrameUtils.FindParentVisualizationNode (nodeBase);
			
				if (null != nodeAssociatedVisu) {
					_gdObject			= nodeAssociatedVisu.ObjectGuid;
					_nProjectHandle		= nodeAssociatedVisu.ProjectHandle;
			
					// OK, we're done, just return
				}
			}	
		}
	}	
}
