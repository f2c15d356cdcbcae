/*
 * Shows a menu configuration as an editable tree table and keeps the tree and the configuration's
 * item lists in step. The model builds one node for each displayable menu item, recursing through
 * popup menus, and ends each level with an append placeholder row. Each edit (add popup, rename,
 * delete, move) first changes the tree nodes, raising insert, remove or change events for nested
 * levels, and then applies the same change to the matching configuration item list. Slot items and
 * unknown item kinds get no node, so tree indices are translated to item indices through
 * GetItemIndex before each item-list edit. PopupMenuTreeTableNode holds the child nodes of one
 * popup menu and builds them from its item when it is constructed.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using System.Collections;
using System.Globalization;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class MenuTreeTableModel : AbstractTreeTableModel
	{
		/// <summary>
		/// Configuration whose Items list mirrors the root nodes; it is set once in the constructor
		/// and edited by every root-level command.
		/// </summary>
		private IMenuConfiguration _menuStructure;
		
		internal IMenuConfiguration MenuStructure
		{
			get { return _menuStructure; }
		}
		
		
		#region Construction

		/// <summary>
		/// Root nodes are built from the top-level items, and any item for which
		/// CreateTreeTableNode returns null is skipped. A placeholder node is added last, so the
		/// root level always ends with an append row.
		/// </summary>
		internal MenuTreeTableModel(IMenuConfiguration menuStructure)
		{
			if (menuStructure == null)
			{
				throw new ArgumentNullException("menuStructure");
			}

			_menuStructure = menuStructure;

			// Add the columns
			UnderlyingModel.AddColumn(String.Empty, HorizontalAlignment.Left, CustomizationTreeTableNodeRenderer.Singleton, IconTextBoxTreeTableViewEditor.TextBox, false);
			
			// Add all the first level menu items
			foreach (IMenuItemBase menuItem in menuStructure.Items)
			{
				ITreeTableNode tableNode = CreateTreeTableNode(null, menuItem);
				if (null != tableNode)
				{
					UnderlyingModel.AddRootNode(tableNode);
				}
			}
			
			UnderlyingModel.AddRootNode(new EmptyForAppendTreeTableNode(null, false));
		}

		/// <summary>
		/// Popup items become PopupMenuTreeTableNode, whose constructor calls back here for its
		/// children, so whole subtrees are built recursively. Command items become
		/// CommandTreeTableNode2 if the command manager returns the command and Common.SafeHidden
		/// is false, and MissingCommandTreeTableNode otherwise. Slots and any other item kind
		/// return null, and callers skip them.
		/// </summary>
		internal static ITreeTableNode CreateTreeTableNode(ITreeTableNode parentNode, IMenuItemBase item)
		{
			if (item is IPopupMenuItem)
			{
				return new PopupMenuTreeTableNode(parentNode, (IPopupMenuItem)item);
			}
			else if (item is ICommandMenuItem)
			{
				// Check if command exists and is not hidden
				ICommand command = APEnvironment.Engine.CommandManager.GetCommand(((ICommandMenuItem)item).CommandGuid);
				if (command != null && !Common.SafeHidden(((ICommandMenuItem)item).CommandGuid, command))
					return new CommandTreeTableNode2(parentNode, ((ICommandMenuItem)item).CommandGuid);
				else
					return new MissingCommandTreeTableNode(parentNode, ((ICommandMenuItem)item).CommandGuid);
					
			}
			else if (item is ISlotMenuItem)
			{
				// Slots are currently not shown in popup menus
				return null;
			}
			else if (item is ISeparatorMenuItem)
			{
				return new SeparatorTreeTableNode(parentNode);
			}
			
			return null;
		}
		#endregion

		#region Commands

		/// <summary>
		/// The new popup item gets every localized name and is then inserted before anchorNode by
		/// AddItem. Being an iterator, none of this runs until the result is enumerated, and
		/// nothing is yielded if AddItem returns null.
		/// </summary>
		internal IEnumerable<ITreeTableNode> AddPopupMenu(string defaultText, IDictionary<CultureInfo, string> localizedTexts, ITreeTableNode anchorNode)
		{
			IPopupMenuItem newMenu = _menuStructure.CreatePopupMenuItem( defaultText);
			
			foreach (KeyValuePair<CultureInfo, string> localizedText in localizedTexts)
			{
				newMenu.LocalizedNames.Add(localizedText);
			}

			ITreeTableNode newNode = AddItem(newMenu, anchorNode);
			if (null != newNode)
			{				
				yield return newNode;
			}
		}

		/// <typeparam name="T">One or many nodes type</typeparam>
		/// <param name="stringToSearch">Search string</param>
		/// <param name="parent">comparsison string between it's parent and stringToSearch</param>
		/// <returns>the first node that matches the stringToSearch</returns>
		public ITreeTableNode GetTreeTableNodeByString<T>(string stringToSearch, object parent)
		{
			// The search starts at the sentinel, so every root node and all its descendants are
			// visited depth-first.
			return GetNodeRecursively<T>(this.Sentinel, stringToSearch, parent);
		}


		/// <typeparam name="T">One or many nodes type</typeparam>
		/// <param name="parentNode">The node that will be searched on all childnodes</param>
		/// <param name="name">Name of the node that will be searched</param>
		private ITreeTableNode GetNodeRecursively<T>(ITreeTableNode parentNode, string name, object parent)
		{
			ITreeTableNode node = null;
			// A child matches only if its runtime type is exactly T (not a subtype) and its
			// ToString equals name ignoring case. If parent is given, the child's parent's
			// ToString must also equal parent.ToString() exactly. A child that does not match has
			// its subtree searched before the next sibling.
			for (int i = 0; i < parentNode.ChildCount; i++)
			{
				ITreeTableNode child = parentNode.GetChild(i);

				if(child.GetType() == typeof(T))
				{
					if ((Convert.ChangeType(child, typeof(T)).ToString().Equals(name, StringComparison.OrdinalIgnoreCase)))
					{
						if (parent != null)
						{
							// On a parent mismatch, the continue also skips this child's own
							// subtree, so same-named nodes below it are not reached from here.
							if (child.Parent != null && child.Parent.ToString() == parent.ToString())
							{
								node = child;
								break;
							}
							else
								continue;
						}
						else
						{
							node = child;
							break;
						}
					}
				}

				if (child.ChildCount > 0)
				{
					node = GetNodeRecursively<T>(child, name, parent);
					if (node != null)
					{
						break;
					}
				}
			}

			return node;
		}

		/// <summary>
		/// Inserts the new menu directly before the anchor, first in the tree and then before the
		/// anchor's item in the menu configuration, so both lists stay in step.
		/// </summary>
		private ITreeTableNode AddItem(IPopupMenuItem item, ITreeTableNode anchorNode)
		{
			// anchorNode must not be null. Its position comes from its parent, or from the
			// sentinel for root nodes.
			ITreeTableNode parent = anchorNode.Parent;
			int nIndex;
			if (parent != null)
			{
				nIndex = parent.GetIndex(anchorNode);
			}
			else
			{
				nIndex = UnderlyingModel.Sentinel.GetIndex(anchorNode);
			}

			// Quit if the anchorNode is no longer available in the model
			if (nIndex < 0)
			{
				return null;
			}

			// Anchoring on the placeholder appends. For example, with root nodes [A, B,
			// placeholder] the index is 2, and GetItemIndex returns the item count when no
			// displayable item remains at that position.
			ITreeTableNode tableNode = CreateTreeTableNode(parent, item);

			if (parent != null)
			{
				// Only popup menu parents accept new children; any other parent returns null
				// before anything is changed.
				if (parent is PopupMenuTreeTableNode)
				{
					((PopupMenuTreeTableNode)parent).InsertChild(nIndex, tableNode);
					RaiseInserted(new TreeTableModelEventArgs(parent, nIndex, tableNode));
				
				}
				else
				{
					return null;
				}
			}
			else
			{
				// Root inserts go through UnderlyingModel, so no RaiseInserted call is made here.
				UnderlyingModel.InsertRootNode(nIndex, tableNode);
			}
			
			
			// The item position is computed from a list that does not yet hold the new item.
			// nIndex therefore maps to the item currently under the anchor, and the new item lands
			// just before it.
			if (parent != null)
			{
				if (parent is PopupMenuTreeTableNode)
				{
					((PopupMenuTreeTableNode)parent).Item.Items.Insert(GetItemIndex(((PopupMenuTreeTableNode)parent).Item.Items, nIndex), item);
				}
				else
				{
					return null;
				}
			}
			else
			{
				_menuStructure.Items.Insert(GetItemIndex(_menuStructure.Items, nIndex), item);
			}

			return tableNode;
		}

		

		/// <summary>
		/// The default name and all localized names are replaced in place. Nothing moves, so only a
		/// change event is raised, using the sentinel as parent for root nodes.
		/// </summary>
		internal void ChangePopupMenu(PopupMenuTreeTableNode node, string defaultText, IDictionary<CultureInfo, string> localizedTexts)
		{
			if (node == null)
			{
				return;
			}

			ITreeTableNode parentTableNode = node.Parent;
			int nIndex = GetNodeIndex(node);
			
			// Quit if the changing node is no longer available in the model
			if (nIndex < 0)
			{
				return;
			}			

			((IPopupMenuItem2)node.Item).SetDefaultName(defaultText);					
			
			((IPopupMenuItem)((IPopupMenuItem2)node.Item)).LocalizedNames.Clear();
							
			foreach (KeyValuePair<CultureInfo, string> localizedText in localizedTexts)
			{
				((ICollection<KeyValuePair<CultureInfo, string>>)((IPopupMenuItem)((IPopupMenuItem2)node.Item)).LocalizedNames).Add(localizedText);
			}

			RaiseChanged(new TreeTableModelEventArgs(parentTableNode ?? Sentinel, nIndex, node));
		}
		
		/// <summary>
		/// Returns -1 for null or for a node its parent no longer lists; callers treat that as
		/// "already gone".
		/// </summary>
		private int GetNodeIndex(ITreeTableNode node)
		{
			if (node == null)
			{
				return -1;
			}

			ITreeTableNode parentTableNode = node.Parent;
			
			if (parentTableNode != null)
			{
				return parentTableNode.GetIndex(node);
			}
			else
			{
				return UnderlyingModel.Sentinel.GetIndex(node);
			}
		}

		/// <summary>
		/// Maps a tree node index to the index of its menu item; items without a tree node are
		/// skipped. An index past the last node maps to the end of the items.
		/// </summary>
		private static int GetItemIndex(IEnumerable items, int nNodeIndex)
		{
			// Example: items [Slot, Cmd, Sep] with node index 1. The Slot is not counted, Cmd
			// reduces the index to 0, and Sep returns item index 2, which is the separator's real
			// position.
			int nItemIndex = 0;
			foreach (IMenuItemBase item in items)
			{
				if (item is IPopupMenuItem || item is ICommandMenuItem || item is ISeparatorMenuItem)
				{
					if (nNodeIndex == 0)
					{
						return nItemIndex;
					}
					nNodeIndex--;
				}
				nItemIndex++;
			}
			return nItemIndex;
		}

		/// <summary>
		/// Each node's tree row and its matching configuration item are removed, and
		/// placeholders are skipped because they have no item behind them.
		/// </summary>
		internal void Delete(ITreeTableNode[] nodes)
		{
			if (nodes == null)
			{
				return;
			}
			
			// Each index is read when its node is processed, so removals earlier in the array are
			// already reflected in later indices.
			foreach (ITreeTableNode node in nodes)
			{
				if (node is EmptyForAppendTreeTableNode)
				{
					continue;
				}
				
				ITreeTableNode parentTableNode = node.Parent;
				int nIndex = GetNodeIndex(node);

				// Quit if node is no longer available in the model
				if (nIndex < 0)
				{
					continue;
				}

				// A node whose parent is not a popup menu is left untouched in both the tree and
				// the configuration.
				if (parentTableNode != null)
				{
					if (parentTableNode is PopupMenuTreeTableNode)
					{
						((PopupMenuTreeTableNode)parentTableNode).RemoveChildAt(nIndex);
						RaiseRemoved(new TreeTableModelEventArgs(parentTableNode, nIndex, node));
					}
					else
					{
						continue;
					}
				}
				else
				{
					UnderlyingModel.RemoveRootNode(nIndex);
				}

				if (parentTableNode != null)
				{
					if (parentTableNode is PopupMenuTreeTableNode)
					{
						((PopupMenuTreeTableNode)parentTableNode).Item.Items.RemoveAt(GetItemIndex(((PopupMenuTreeTableNode)parentTableNode).Item.Items, nIndex));
					}
				}
				else
				{
					_menuStructure.Items.RemoveAt(GetItemIndex(_menuStructure.Items, nIndex));
				}
			}
		}
		
		/// <summary>
		/// Nodes move one at a time in array order; moving the top one first keeps a selected block
		/// in its order.
		/// </summary>
		internal void MoveUp(ITreeTableNode[] nodes)
		{
			foreach (ITreeTableNode node in nodes)
			{
				Move(node, -1);
			}
		}

		internal void MoveDown(ITreeTableNode[] nodes)
		{
			// The caller's array is reversed in place so the bottom-most node moves first and
			// adjacent selected nodes do not swap with each other.
			Array.Reverse(nodes);

			foreach (ITreeTableNode node in nodes)
			{
				Move(node, +1);
			}
		}
		
		private void Move(ITreeTableNode node, int delta)
		{
			if (node == null)
			{
				return;
			}

			if (node is EmptyForAppendTreeTableNode)
			{
				return;
			}

			ITreeTableNode parentTableNode = node.Parent;
			int nIndex = GetNodeIndex(node);

			// Quit if node is no longer available in the model
			if (nIndex < 0)
			{
				return;
			}

			// The node is removed and then reinserted at nNewIndex in the shortened list, which
			// places it one step from where it was.
			int nNewIndex = nIndex + delta;
			
			if (parentTableNode != null)
			{
				if (parentTableNode is PopupMenuTreeTableNode)
				{
					((PopupMenuTreeTableNode)parentTableNode).RemoveChildAt(nIndex);
					RaiseRemoved(new TreeTableModelEventArgs(parentTableNode, nIndex, node));
				
					((PopupMenuTreeTableNode)parentTableNode).InsertChild(nNewIndex, node);
					RaiseInserted(new TreeTableModelEventArgs(parentTableNode, nNewIndex, node));
				}
				else
				{
					return;
				}
			}
			else
			{
				UnderlyingModel.RemoveRootNode(nIndex);
				UnderlyingModel.InsertRootNode(nNewIndex, node);
			}
			
			// The item's old position is mapped before it is removed. The new position is mapped
			// on the list after removal, mirroring the tree's remove-then-insert.
			if (parentTableNode != null)
			{
				if (parentTableNode is PopupMenuTreeTableNode)
				{
					// Tree node indices are mapped to menu item indices, since some menu items
					// have no tree node.
					int nItemIndex = GetItemIndex(((PopupMenuTreeTableNode)parentTableNode).Item.Items, nIndex);
					IMenuItemBase item = ((PopupMenuTreeTableNode)parentTableNode).Item.Items[nItemIndex];
					((PopupMenuTreeTableNode)parentTableNode).Item.Items.RemoveAt(nItemIndex);
					((PopupMenuTreeTableNode)parentTableNode).Item.Items.Insert(GetItemIndex(((PopupMenuTreeTableNode)parentTableNode).Item.Items, nNewIndex), item);
				}
			}
			else
			{
				// Root-level items follow the same remove-then-insert mapping against the
				// configuration's own Items list.
				int nItemIndex = GetItemIndex(_menuStructure.Items, nIndex);
				IMenuItemBase item = _menuStructure.Items[nItemIndex];
				_menuStructure.Items.RemoveAt(nItemIndex);
				_menuStructure.Items.Insert(GetItemIndex(_menuStructure.Items, nNewIndex), item);
			}
		}
		
		#endregion
	}


	/// <summary>
	/// Tree node for one popup menu. It holds its child nodes itself and exposes the underlying
	/// item so the model can edit its Items list in step with the children.
	/// </summary>
	internal class PopupMenuTreeTableNode : ITreeTableNode
	{
		#region Construction

		/// <summary>
		/// The icon is loaded once for the type and shared by every popup menu node.
		/// </summary>
		static PopupMenuTreeTableNode()
		{
			IMAGE = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(PopupMenuTreeTableNode), "PELTELOR.ElreVia.PackageManagement.Resources.PopupMenu.ico").Handle);
		}

		internal PopupMenuTreeTableNode(ITreeTableNode parentNode, IPopupMenuItem pmi)
		{
			if (pmi == null)
			{
				throw new ArgumentNullException("pmi");
			}
			
			_parentNode = parentNode;
			_pmi = pmi;
			_childNodes = new LList<ITreeTableNode>();

			foreach (IMenuItemBase childItem in _pmi.Items)
			{
				ITreeTableNode childNode = MenuTreeTableModel.CreateTreeTableNode(this, childItem);

				if (childNode != null)
				{
					_childNodes.Add(childNode);
				}
			}
			
			// Like the root level, each popup menu's children end with a placeholder row for
			// appending.
			_childNodes.Add(new EmptyForAppendTreeTableNode(this, false));
		}

		#endregion

		#region Properties

		
		
		internal IPopupMenuItem Item
		{
			get { return _pmi; }
		}
		
		#endregion

		#region Commands
		
		
		
		internal void InsertChild(int index, ITreeTableNode node)
		{
			_childNodes.Insert(index, node);
		}

		internal void RemoveChildAt(int index)
		{
			_childNodes.RemoveAt(index);
		}
		#endregion

		#region ITreeTableNode Members

		public int ChildCount
		{
			get { return _childNodes.Count; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return _childNodes[nIndex];
		}

		public int GetIndex(ITreeTableNode node)
		{
			return _childNodes.IndexOf(node);
		}

		/// <summary>
		/// The column index is ignored; any column shows the shared icon with the menu's default
		/// name.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
				return new IconLabelTreeTableViewCellData(IMAGE, _pmi.DefaultName);
		}

		/// <summary>
		/// Because the constructor adds a placeholder, a freshly built node reports children even
		/// when its menu is empty.
		/// </summary>
		public bool HasChildren
		{
			get { return (_childNodes.Count > 0); }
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
			// this node is read-only
			throw new global::System.InvalidOperationException("This node is read-only.");
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			}

		#endregion

		/// <summary>
		/// GetNodeRecursively compares this trimmed default name when a parent filter is given.
		/// </summary>
		public override string ToString()
		{
			return Item.DefaultName.Trim();
		}
		
		#region Data

		private ITreeTableNode _parentNode;
		private IPopupMenuItem _pmi;
		private LList<ITreeTableNode> _childNodes;
		
		private static Image IMAGE;

		#endregion
	}
}
