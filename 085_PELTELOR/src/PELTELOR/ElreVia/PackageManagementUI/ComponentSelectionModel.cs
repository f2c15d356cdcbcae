/*
 * Presents the package's selectable components as a checkbox tree. Each node draws a checked or
 * unchecked icon next to the component's localized name, and it reads that state from the
 * installation context on every GetValue rather than keeping it. SelectComponent is the write
 * path: it passes the choice to the context, raises a change event for every node in the tree,
 * then fires SelectionChanged. Nodes hold a reference back to the model so they can ask it for the
 * current state. The tree's shape is fixed once the constructors have built it.
 */
using System;
using System.Drawing;             
using System.Collections.Generic;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.PackageManagementUI.Properties;

namespace PELTELOR.ElreVia.PackageManagementUI
{
	internal class ComponentSelectionModel : AbstractTreeTableModel
	{
		private IPackageInstallationContext _context;
		
		internal ComponentSelectionModel(IPackageInstallationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			
			_context = context;
			
			// One column holds the icon-and-label cell data, and its header text is empty.
			UnderlyingModel.AddColumn(string.Empty, 
				                          System.Windows.Forms.HorizontalAlignment.Left, 
				                          IconLabelTreeTableViewRenderer.NormalString, 
				                          TextBoxTreeTableViewEditor.TextBox,
				                          false);
			
			// Only selectable top-level components become roots. A non-selectable component is
			// dropped along with its whole subtree, because its children are only reached through
			// ComponentNode.
			foreach (IComponent component in context.Package.Components)
			{				
				if (component.Selectable)
				    UnderlyingModel.AddRootNode(new ComponentNode(component, this, null));
			}
		}
		
		internal bool IsComponentSelected(IComponent component)
		{
			if (component == null)
				throw new ArgumentNullException("component");
			
			return _context.IsComponentSelected(component.Id);
		}		
		
		internal void SelectComponent(IComponent component, bool bSelect)
		{
			if (component == null)
				throw new ArgumentNullException("component");
			
			// A failure in the context is shown to the user instead of thrown. The refresh and
			// SelectionChanged still run, so the display matches whatever state the context ended
			// up in.
			try
			{
				_context.SelectComponent(component.Id, bSelect);
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "PackageManagerUIGeneralErrorDuringSelectingComponent");
			}
			// Every row is refreshed, not just the one that changed, because check marks are not
			// stored in the nodes and are all read again from the context.
			UpdateAllNodes(UnderlyingModel.Sentinel);			
			
			if (SelectionChanged != null)
    			SelectionChanged(this, EventArgs.Empty);
		}
		
		internal event EventHandler SelectionChanged;
		/// <summary>
		/// Walks depth-first, parent before its children. For a sentinel with two roots where the
		/// first has one child, three change events fire in the order root 1, its child, root 2.
		/// </summary>
		private void UpdateAllNodes(ITreeTableNode node)
		{
			int nCount = node.ChildCount;
			for (int nIndex = 0; nIndex < nCount; nIndex++)
			{
				RaiseChanged(new TreeTableModelEventArgs(node, nIndex, node.GetChild(nIndex)));
				UpdateAllNodes(node.GetChild(nIndex));
			}
		}
	}
	
	
	internal class ComponentNode : ITreeTableNode
	{
		internal ComponentNode(IComponent component, ComponentSelectionModel model, ComponentNode parentNode)
		{
			if (component == null)
				throw new ArgumentNullException("component");
			if (model == null)
				throw new ArgumentNullException("model");

			_component = component;
			_model = model; 
			_parentNode = parentNode;
			
			// Children get the same selectable filter as roots. The array built here is the node's
			// fixed child list, and only SwapChildren reorders it.
			List<ComponentNode> childNodes = new List<ComponentNode>();
			if (component.ChildComponents != null)
			{
				foreach (IComponent child in component.ChildComponents)
				{
					if (child.Selectable)
					{
						ComponentNode childNode = new ComponentNode(child, model, this);
		    			childNodes.Add(childNode);
		    		}
		    	}
		    }
			_childNodes = childNodes.ToArray();
		}		
		
		internal IComponent Component
		{
			get { return _component; }
		}
		
		public int ChildCount 
		{ 
			get { return _childNodes.Length; }
		}
		public ITreeTableNode GetChild(int nIndex) 
		{ 
			return _childNodes[nIndex];
		}
		/// <summary>
		/// Returns -1 when the node is not a direct child.
		/// </summary>
		public int GetIndex(ITreeTableNode node) 
		{ 
			return Array.IndexOf(_childNodes, node);
		}
				
		public object GetValue(int nColumnIndex) 
		{ 
            if (nColumnIndex == 0)
			{
				Image imageToUse;
	            if (_model.IsComponentSelected(_component))
				{
				    imageToUse = IMAGE_CHECKED;
				}
				else
				{
				    imageToUse = IMAGE_UNCHECKED;
				}
				
			    return new IconLabelTreeTableViewCellData(imageToUse, _component.Name.LocalizedString);
			}
			else
			{
			    throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}
		public bool HasChildren 
		{ 
			get 
			{ 
				return _childNodes.Length != 0;
			}
		}             
		public bool IsEditable(int nColumnIndex) 
		{
			return false;
		}
		public ITreeTableNode Parent 
		{ 
			get { return _parentNode; }
		}
		public void SetValue(int nColumnIndex, object value) 
        {
			throw new InvalidOperationException("This node is read-only.");
		}
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			var node = _childNodes[nIndex1];
			_childNodes[nIndex1] = _childNodes[nIndex2];
			_childNodes[nIndex2] = node;
		}
    
        /// <summary>
        /// Converted once per type from the resource icons and shared by all component nodes.
        /// </summary>
        private static Image IMAGE_CHECKED = Bitmap.FromHicon(Resources.Ico_Checked.Handle);
        private static Image IMAGE_UNCHECKED = Bitmap.FromHicon(Resources.Ico_Unchecked.Handle);

        private IComponent _component;
        private ComponentSelectionModel _model;
        private ComponentNode _parentNode;
        private ComponentNode[] _childNodes;
	}
}
