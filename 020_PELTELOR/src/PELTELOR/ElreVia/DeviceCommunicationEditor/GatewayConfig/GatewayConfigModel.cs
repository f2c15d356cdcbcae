using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	/// <summary>
	/// Model class for a treetableview
	/// </summary>
	public class GatewayConfigModel : AbstractTreeTableModel
	{
		/// <summary>
		/// Serves as the default constructor for this class and inits the class with 
		/// the neccessary number of columns
		/// </summary>
		public GatewayConfigModel()
			: base()
		{
			// Both columns share one renderer type and the singleton editor, so what a cell shows
			// and edits is decided per node type, not per column.
			this.UnderlyingModel.AddColumn(Res.ParamInterface, 
				HorizontalAlignment.Left, new ConfigNodeRenderer(), ConfigNodeEditor.Singleton, true);
			this.UnderlyingModel.AddColumn(Res.ParamSetting, HorizontalAlignment.Left, 
				new ConfigNodeRenderer(), ConfigNodeEditor.Singleton, true);
		}

		/// <summary>
		/// Inserts a given details list view item within the 'parent's' sub nodes at the given index 'nIndex'.
		/// Note that this method raises the inserted event.  
		/// </summary>
		/// <param name="parent">a ConfigNode instance</param>
		/// <param name="child">a ConfigNode instance</param>
		/// <param name="nIndex">the index</param>
		public void InsertNode(ConfigNode parent, ConfigNode child, int nIndex)
		{
			// Any failure, including a child rejected by InsertChild, is swallowed, so callers get
			// no signal that nothing was inserted.
			try
			{
				if (parent != null)
				{
					if (parent.CanAddChildNode(child))
					{
						parent.InsertChild(child, nIndex);
						// The event is raised only after the child is in the parent's list, so
						// listeners see it at nIndex.
						RaiseInserted(new TreeTableModelEventArgs(parent, nIndex, child));
					}
				}
			}

			catch
			{
			}
		}

		/// <summary>
		/// Adds the given list view item to the 'parents' list of sub nodes (if not null) or to the root
		/// list. If 'parent' is null this method returns -1, else the method returns the index at which
		/// the node was added to the parent's sub node list.
		/// </summary>
		/// <param name="parent">a ConfigNode instance</param>
		/// <param name="child">a ConfigNode instance</param>
		/// <returns>the nodes index or -1 if it could not be created</returns>
		public int AddNode(ConfigNode parent, ConfigNode child)
		{
			// Failures are swallowed and end in -1, the same result as a rejected child.
			try
			{
				// Add root node?
				if (parent == null)
				{
					// Root nodes skip CanAddChildNode and raise no inserted event here.
					return this.UnderlyingModel.AddRootNode(child);
				}

				// Add sub node?
				if (parent.CanAddChildNode(child))
				{
					int nIndex = parent.AddChild(child);
					RaiseInserted(new TreeTableModelEventArgs(parent, nIndex, child));
					return nIndex;
				}
			}

			catch
			{
			}

			return - 1;
		}

		public void ClearNodes()
		{
			// Removing from the last index down keeps the lower indexes valid while the root list
			// shrinks.
			for (int i = this.UnderlyingModel.Sentinel.ChildCount - 1; i >= 0; i--)
			{
				this.UnderlyingModel.RemoveRootNode(i);
			}
		}

		/// <summary>
		/// Removes the given ConfigNode instance 'child' from parent 'parent'
		/// </summary>
		/// <param name="parent">a ConfigNode instance</param>
		/// <param name="child">a ConfigNode instance</param>
		public void RemoveNode(ConfigNode parent, ConfigNode child)
		{
			try
			{
				// Remove root node?
				if (parent == null)
				{
					this.UnderlyingModel.RemoveRootNode(child);
				}

				else
				{
					int nIndex = -1;
					// The match is by instance guid rather than by reference, so the index can be
					// found for the stored node.
					for (int i = 0; i < parent.Children.Length; i++)
					{
						if (((ConfigNode)parent.GetChild(i)).UniqueInstanceObjectGuid == child.UniqueInstanceObjectGuid)
						{
							nIndex = i;
							break;
						}
					}

					if (nIndex == -1)
					{
						// Fallback by reference when no guid matched; it stays -1 if the child is
						// not present at all.
						nIndex = parent.GetIndex(child);
					}
					parent.RemoveChild(child);
					// The event carries the index the child had before removal, which is needed
					// since it is gone by now.
					RaiseRemoved(new TreeTableModelEventArgs(parent, nIndex, child));
				}
			}

			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "Error_RemovingNode");
			}
		}
	}
}
