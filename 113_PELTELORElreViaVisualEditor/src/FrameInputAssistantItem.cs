/*
 * A tree node for frames, visualizations and instances in the input assistant, holding a name, a
 * mutable child list and a parent link. The category code builds and rearranges the tree through
 * the internal add, remove and parent setters. QualifiedName and TopLevelName walk the parent
 * chain to form dotted paths. The level methods measure depth and subtree height to decide which
 * frames get deeper processing.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.InputAssistant;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Represents InputAssistant Items for Frames.
	/// </summary>
	public class FrameInputAssistantItem : IInputAssistantItem
	{
		string _stName;
		List<FrameInputAssistantItem> _children = new List<FrameInputAssistantItem>();

		bool _bFrame;
		bool _bInstance;
		FrameInputAssistantItem _parent;

		/// <summary>
		/// Creates a new instance of the FrameInputAssistantItem.
		/// </summary>
		/// <param name="stName">Name the item will get.</param>
		/// <param name="parent">The parent object</param>
		/// <param name="bFrame">Whether this is a frame</param>
		public FrameInputAssistantItem(string stName, FrameInputAssistantItem parent, bool bFrame)
		{
			_parent = parent;
			_stName = stName;
			_bFrame = bFrame;
			_bInstance = false;
		}

		/// <summary>
		/// Creates a new instance of the FrameInputAssistantItem.
		/// </summary>
		/// <param name="stName">name of the item.</param>
		/// <param name="parent">Parent of the item.</param>
		/// <param name="bFrame">Whether it is a frame</param>
		/// <param name="bInstance">Whether it is instance item.</param>
		public FrameInputAssistantItem(string stName, FrameInputAssistantItem parent, bool bFrame, bool bInstance)
		{
			_parent = parent;
			_stName = stName;
			_bFrame = bFrame;
			_bInstance = bInstance;
		}


		#region IInputAssistantItem Member

		public bool Selectable
		{
			get {
				return _bInstance;
				}
		}

		public bool FrameNode
		{
			get {
				return _bFrame;
			}
		}

		public string HtmlDocumentation
		{
			get {return null;}
		}

		#region Tree operations

		internal void SetParent(FrameInputAssistantItem parent)
		{
			_parent = parent;
		}

		internal void AddChildItem(FrameInputAssistantItem item)
		{
			_children.Add(item);
		}

		internal void RemoveChildItem(FrameInputAssistantItem item)
		{
			_children.Remove(item);
		}

		internal void SetChildItems(List<FrameInputAssistantItem> items)
		{
			// The list is stored by reference, so later changes the caller makes to it also change
			// this node's children.
			_children = items;
		}

		#endregion

		public IInputAssistantItem[] GetItems()
		{
			return _children.ToArray();
		}

		public int ChildCount
		{
			get
			{
				return _children.Count;
			}
		}

		public string Name
		{
			get
			{
				return _stName;
			}
		}

		public string Type
		{
			get
			{
				return null;
			}
		}

		public Icon Icon
		{
			get
			{
				// The frame flag takes precedence when both the frame and instance flags are set.
				if (_bFrame)
					return Icons.FrameIconSmall;
				
				if (_bInstance)
					return Icons.VarIconSmall;
				
				return Icons.VisuIconSmall;
			}
		}


		/// <summary>
		/// Gets the full text to generate this item
		/// </summary>
		public string QualifiedName
		{
			get
			{
				FrameInputAssistantItem iaItem = _parent;
				string s = string.Empty;

				// Instance items put their own name in front of the path. Name x with parent B
				// under root A gives "x.A.B"; the placeholder name "{}" is left out, giving "A.B".
				if (_bInstance)
				{
					int i = 0;
					while (iaItem != null)
					{
						if (i++ == 0)
							s = iaItem._stName;
						else
						 s = string.Format("{0}.{1}", iaItem._stName, s);
						iaItem = iaItem._parent;
					}
					if (_stName != "{}")
						s = string.Format("{0}.{1}", _stName, s);
				}
				else
				{
					// Other items build the path from the root down: C under B under A gives
					// "A.B.C".
					s = _stName;
					while (iaItem != null)
					{
						s = string.Format("{0}.{1}", iaItem._stName, s);
						iaItem = iaItem._parent;
					}
				}

				return s;
			}
		}

		/// <summary>
		/// Gets the toplevel name for this item.
		/// </summary>
		public string TopLevelName
		{
			get
			{
				FrameInputAssistantItem ficTopLevel = _parent;
				// Only the direct parent is prefixed: C under B under A gives "B.C", and a root
				// gives just its own name.
				string sTopLevel = _stName;
				if (ficTopLevel != null)
				{
					sTopLevel = string.Format("{0}.{1}", ficTopLevel._stName, sTopLevel);
				}
				return sTopLevel;
			}
		}


		#endregion

		#region ProjectInputAssistance

		internal void RemoveEmptyVisuNodes()
		{
            // Children are pruned first, so a visualization whose only children were empty
            // visualizations is itself empty by the time it is checked, and is removed in the same
            // call. Frame nodes stay even when empty, and this node itself is never removed here.
            foreach (FrameInputAssistantItem child in _children)
			{
				child.RemoveEmptyVisuNodes();
			}

			_children.RemoveAll(current => !current.FrameNode && current.ChildCount == 0);
		}

		internal int GetLevels()
		{
			// Counts ancestors, so a root is at depth 0.
			int nLevel = 0;
			FrameInputAssistantItem ficLevel = _parent;
			while (ficLevel != null)
			{
				++nLevel;
				ficLevel = ficLevel._parent;
			}

			return nLevel;
		}

		internal int GetChildLevels()
		{
			int nLevel = 0;
			foreach (FrameInputAssistantItem fic in GetItems())
			{
				GetMaxChildLevel(fic, ref nLevel);
			}

			// The deepest descendant's depth minus this node's own depth. A node at depth 1 whose
			// deepest descendant is at depth 4 returns 3; a node with no children returns minus
			// its depth, which is zero or less.
			return (nLevel - GetLevels());
		}


		private void GetMaxChildLevel(FrameInputAssistantItem item, ref int nLevel)
		{
			nLevel = Math.Max(item.GetLevels(), nLevel);

			foreach (FrameInputAssistantItem fic in item.GetItems())
			{
				GetMaxChildLevel(fic, ref nLevel);
			}
		}
		#endregion
	}
}
