/*
 * Provides the generic call tree node and the two table types that frame nodes fill. A
 * BasicVisualCallTreeNode keeps an ordered child list and a parent link. Its virtual Update,
 * CountFrameData and code generation methods forward to every child in order, while
 * UpdateReplacementPath walks up to the parent instead. Subclasses add their own work and then
 * call these base versions to keep the traversal going. FrameStringTable groups
 * FrameStringTableItem name and replacement pairs under one name, and both carry an Index that
 * stays 0 until it is assigned.
 */
namespace PELTELOR.ElreVia.DataSourceObject
{
	#region using

    using System;
    using System.Collections;
	using System.Collections.Generic;
    using System.Text;

	#endregion using

    #region class BasicVisualCallTreeNode

	public class BasicVisualCallTreeNode : IVisualCallTreeNode
	{
		#region attribute

		protected string _stName;
		/// <summary>
		/// Holds only IVisualCallTreeNode instances when filled through AddNode; every forwarding
		/// method casts its elements to that interface.
		/// </summary>
		protected ArrayList _childs;
		protected IVisualCallTreeNode _parent;

		#endregion attribute

		#region constructor

		public BasicVisualCallTreeNode(string stName)
		{
			_childs = new ArrayList();
			_stName = stName;
		}

		#endregion constructor

        /// <summary>
        /// Creates a (backward) path for the 
        /// call tree node without a leading separator for the application name
        /// </summary>
        /// <returns>path</returns>
		protected string CreatePath ()
		{
			// Prepends each ancestor's name and a dot up to the root; e.g. root "App", child
			// "Main" and this node "Frame" give "App.Main.Frame".
			string stPath = Name;
			IVisualCallTreeNode parent = Parent;
			while (parent != null)
			{
				stPath = parent.Name + "." + stPath;
				parent = parent.Parent;
			}
			
			return stPath;
		}


		#region IVisualCallTreeNode implementation

		public string Name
		{
			get { return _stName; }
		}
		public int ChildCount
		{
			get { return _childs.Count; }
		}

		public IVisualCallTreeNode GetChild(int nIndex)
		{
			// An index at or past the end returns null; a negative index passes this check and
			// makes the ArrayList indexer throw.
			if (ChildCount > nIndex)
				return (IVisualCallTreeNode) _childs[nIndex];
			return null;
		}

		public IVisualCallTreeNode Parent
		{
			get { return _parent; }
			set { _parent = value;}
		}

		public void AddNode(IVisualCallTreeNode node)
		{
            if (node == null)
                throw new ArgumentNullException("node");

            // Overwrites the node's Parent; the same node can be added more than once, and it is
            // not taken out of any earlier parent's child list.
            node.Parent = this;
            _childs.Add(node);
        }

		public void RemoveNode(IVisualCallTreeNode node)
		{
            if (node == null)
                throw new ArgumentNullException("node");

            // Parent is cleared even when the node is not a child here; Remove then removes only
            // the first occurrence, or does nothing if the node is absent.
            node.Parent = null;
            _childs.Remove(node);
		}

		public IVisualCallTreeNode[] GetNodes()
		{
			IVisualCallTreeNode[] ret = new IVisualCallTreeNode[_childs.Count];
			// Returns a copy, so changing the returned array does not change the children.
			_childs.CopyTo(ret);
			return ret;
		}

		public void RemoveAllNodes()
		{
            if (_childs != null)
            {
                // Children keep their Parent reference; only this node's list is emptied.
                _childs.Clear();
            }
		}

        public virtual void Update(IDataSourceSelection[] dataSourceSelections)
        {
            foreach (Object o in _childs)
            {
                IVisualCallTreeNode vtn = (IVisualCallTreeNode)o;
                vtn.Update(dataSourceSelections);
            }
        }

		public virtual void UpdateReplacementPath(ref string stVisu, ref string stName, ref string stReplacement)
		{
			// The root ends the chain; with no parent, the ref values keep whatever the overrides
			// below it have made of them.
			if (_parent != null)
				_parent.UpdateReplacementPath(ref stVisu, ref stName, ref stReplacement);
		}

		public virtual void CountFrameData (ref int nFrameData, ref int nReplacementInfo)
		{
			foreach (Object o in _childs)
			{
				IVisualCallTreeNode vtn = (IVisualCallTreeNode) o;
				// Recurses depth-first, so numbering follows child order and each subtree is
				// finished before the next sibling.
				vtn.CountFrameData(ref nFrameData, ref nReplacementInfo);
			}
		}

		[Obsolete("Textual language model is no longer up to date. Use FillDeclarations instead")]
        public virtual void CreateDeclCode(StringBuilder sbTemp)
        {
            foreach (Object o in _childs)
            {
                IVisualCallTreeNode vtn = (IVisualCallTreeNode)o;
                vtn.CreateDeclCode(sbTemp);
            }
        }

		[Obsolete("Textual language model is no longer up to date. Use FillImplementation instead")]
		public virtual void CreateBodyCode (StringBuilder sbTemp)
		{
            foreach (Object o in _childs)
            {
                IVisualCallTreeNode vtn = (IVisualCallTreeNode)o;
                vtn.CreateBodyCode(sbTemp);
            }
		}

        public virtual void FillDeclarations(List<PELTELOR.ElreVia.DataSourceObject.CodeGeneration.Variable> variables, PELTELOR.ElreVia.DataSourceObject.CodeGeneration.LanguageModelHelper lmHelp)
        {
            System.Diagnostics.Debug.Assert(variables != null, "variables != null");
            System.Diagnostics.Debug.Assert(lmHelp != null, "lmHelp != null");

            foreach (Object o in _childs)
            {
                IVisualCallTreeNode vtn = (IVisualCallTreeNode)o;
                vtn.FillDeclarations(variables, lmHelp);
            }
        }

        public virtual void FillImplementation(PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement2 result, PELTELOR.ElreVia.DataSourceObject.CodeGeneration.LanguageModelHelper lmHelp)
        {
            System.Diagnostics.Debug.Assert(result != null, "result != null");
            System.Diagnostics.Debug.Assert(lmHelp != null, "lmHelp != null");

            foreach (Object o in _childs)
            {
                IVisualCallTreeNode vtn = (IVisualCallTreeNode)o;
                vtn.FillImplementation(result, lmHelp);
            }
        }
        #endregion IVisualCallTreeNode implementation
    }

    #endregion class BasicVisualCallTreeNode

    #region class FrameStringTableItem

    public class FrameStringTableItem
    {
        #region attributes

        private string _stName;
        private string _stReplacement;
        /// <summary>
        /// Tree-wide number of this item, set by CountFrameData and used in the generated variable
        /// names.
        /// </summary>
        private int _index;

        #endregion attributes

        #region constructor

        public FrameStringTableItem(string stName, string stReplacement)
        {
            _stName = stName;
            _stReplacement = stReplacement;
        }

        #endregion constructor

        #region properties

        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
            }
        }

        public string Name
        {
            get
            {
                return _stName;
            }
        }

        public string Replacement
        {
            get
            {
                return _stReplacement;
            }
        }

        #endregion properties
    }
    #endregion class FrameStringTableItem

    #region class FrameStringTable

    public class FrameStringTable
    {
        #region attributes

        private string _stName;
        private ArrayList _items;
        /// <summary>
        /// Tree-wide number of the table and its slot in the frame data arrays; only tables with
        /// items get numbered.
        /// </summary>
        private int _index;

        #endregion attributes

        #region constructor

        public FrameStringTable(string stName)
        {
            _items = new ArrayList();
            _stName = stName;
        }

        #endregion constructor

        #region properties

        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
            }
        }
        public void AddTableItem(FrameStringTableItem item)
        {
            _items.Add(item);
        }

        public string Name
        {
            get
            {
                return _stName;
            }
        }

        /// <summary>
        /// Returns the live list, so items added through it or through AddTableItem are seen by
        /// every later step.
        /// </summary>
        public ArrayList TableItems
        {
            get
            {
                return _items;
            }
        }

        #endregion properties

    }

	#endregion class FrameStringTable    
}
