using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// A node in one side of a diff tree; it keeps its starting property name, value and node type
    /// so an accepted difference can be rolled back to them.
    /// </summary>
    public class DataElemNode : IDataElemNode
    {
        ITreeTableModel m_Model;
        ITreeTableNode m_Parent;
        IList<ITreeTableNode> m_Childs;
        string m_stProp;
        string m_stOldProp;
        IModuleDataElem m_Value;
        IModuleDataElem m_OldValue;
        DataElemNodeType m_NodeType;
        DataElemNodeType m_OldNodeType;
        /// <summary>
        /// The matching node on the other side; when it is null, DoChange and DoReChange do
        /// nothing.
        /// </summary>
        IDataElemNode m_CounterNode;
        DiffType m_DiffToCounter;
        bool m_AcceptChange;

        /// <summary>
        /// c_tor
        /// </summary>
        public DataElemNode(string stProp, IModuleDataElem Value, ITreeTableModel model, ITreeTableNode parent, DataElemNodeType ndType)
        {
            m_Childs = new List<ITreeTableNode>();
            m_stProp = stProp;
            m_stOldProp = stProp;
            m_Value = Value;
            m_OldValue = Value;
            m_Model = model;
            m_Parent = parent;
            m_DiffToCounter = DiffType.Unassigned;
            m_AcceptChange = false;
            m_NodeType = ndType;
            m_OldNodeType = ndType;
        }

        #region # ITreeTableNode Members

        public void AddChild(ITreeTableNode node)
        {
            m_Childs.Add(node); 
            // The index is looked up after the add, so if the node was already in the list this
            // reports its first position, not the new one.
            TreeTableModelEventArgs args = new TreeTableModelEventArgs(this,m_Childs.IndexOf(node),node);
            m_Model.RaiseInserted(args);
        }

        public void InsertChild(int nIndex,ITreeTableNode node)
        {
            m_Childs.Insert(nIndex,node); 
            TreeTableModelEventArgs args = new TreeTableModelEventArgs(this,nIndex,node);
            m_Model.RaiseInserted(args);
        }

        public IList<ITreeTableNode> Childs
        {
            get { return m_Childs; }
        }
		
        public int ChildCount
        {
            get { return m_Childs.Count; }
        }
		
        public ITreeTableNode GetChild(int nIndex)
        {
            return m_Childs[nIndex];
        }
		
        public int GetIndex(ITreeTableNode node)
        {
            return m_Childs.IndexOf(node); 
        }
		
        public ITreeTableNode Parent
        {
            get { return m_Parent; }
            set { m_Parent = value; }
        }

        #endregion

        #region # IDataNode Members


        /// <summary>
        /// Takes over the counter node's state for the recorded difference, lowers the matching
        /// counter on the viewer by one and marks both sides as accepted. Calling it twice for the
        /// same node lowers the counter twice.
        /// </summary>
        public void DoChange(ModuleInstDiffViewer diffViewer)
        {
            if (m_CounterNode == null)
                return;
            switch (m_DiffToCounter)
            {
                case DiffType.Change:
                    m_Value = m_CounterNode.ModuleDataValue;
                    m_NodeType = m_CounterNode.NodeType;
                    // um den object-count zu aktualisieren (wird im rendering gebraucht)
                    diffViewer.ChangesCount -= 1;
                    // um werte auf anderer seite auch die änderungs-property zu setzen (zum gegenseitigen zurücksetzen)
                    m_CounterNode.AcceptChange = true;
                    // aus sicht dieser seite ist der arbeitsschritt fertig Accepted!
                    this.AcceptChange = true;
                    break;
                case DiffType.Deletion:
    
                    // For a deletion the property name is also copied, so the empty placeholder
                    // row takes on the name of the row that exists only on the other side.
                    m_stProp = (string)m_CounterNode.GetValue(0);
                    m_Value = m_CounterNode.ModuleDataValue;
                    m_NodeType = m_CounterNode.NodeType;
                    // um den object-count zu aktualisieren (wird im rendering gebraucht)
                    diffViewer.DeletionsCount -= 1;
                    // um werte auf anderer seite auch die änderungs-property zu setzen (zum gegenseitigen zurücksetzen)
                    m_CounterNode.AcceptChange = true;
                    // aus sicht dieser seite ist der arbeitsschritt fertig Accepted!
                    this.AcceptChange = true;
                    break;
                case DiffType.Addition:
                    // For an addition only the node type is cleared; the name and value stay, and
                    // the renderer draws the row struck through once it is accepted.
                    m_NodeType = DataElemNodeType.None;
                    // um den object-count zu aktualisieren (wird im rendering gebraucht)
                    diffViewer.AdditionsCount -= 1;
                    // um werte auf anderer seite auch die änderungs-property zu setzen (zum gegenseitigen zurücksetzen)
                    m_CounterNode.AcceptChange = true;
                    // aus sicht dieser seite ist der arbeitsschritt fertig Accepted!
                    this.AcceptChange = true;
                    break;
            }
        }

        /// <summary>
        /// Undoes DoChange by restoring the values saved in the constructor and raising the counter
        /// again, so the two calls must stay paired to keep the counts right.
        /// </summary>
        public void DoReChange(ModuleInstDiffViewer diffViewer)
        {
            if (m_CounterNode == null)
                return;
            switch (m_DiffToCounter)
            {
                case DiffType.Change:
                    m_Value = m_OldValue;
                    m_NodeType = m_OldNodeType;
                    // um den object-count zu aktualisieren (wird im rendering gebraucht)
                    diffViewer.ChangesCount += 1;
                    // um werte auf anderer seite auch die änderungs-property zu setzen (zum gegenseitigen zurücksetzen)
                    m_CounterNode.AcceptChange = false;
                    this.AcceptChange = false;
                    break;
                case DiffType.Deletion:
                    m_stProp = m_stOldProp;
                    m_Value = m_OldValue;
                    m_NodeType = m_OldNodeType;
                    // um den object-count zu aktualisieren (wird im rendering gebraucht)
                    diffViewer.DeletionsCount += 1;
                    // um werte auf anderer seite auch die änderungs-property zu setzen (zum gegenseitigen zurücksetzen)
                    m_CounterNode.AcceptChange = false;
                    this.AcceptChange = false;
                    break;
                case DiffType.Addition:
                    m_NodeType = m_OldNodeType;
                    // um den object-count zu aktualisieren (wird im rendering gebraucht)
                    diffViewer.AdditionsCount += 1;
                    // um werte auf anderer seite auch die änderungs-property zu setzen (zum gegenseitigen zurücksetzen)
                    m_CounterNode.AcceptChange = false;
                    this.AcceptChange = false;
                    break;
            }
        }

        #endregion

		#region # ITreeTableNode2 Members

		public object GetValue(int nColumnIndex)
		{
			switch(nColumnIndex)
			{
				case 0:
				    return m_stProp;
                case 1:
                    // The shared placeholder element shows as an empty cell, and so do lists and
                    // dicts, so that only leaf items show a value.
                    if (m_Value.Equals(ModuleInstDiffViewer.EMPTYELEM))
                        return string.Empty;
                    else if (m_Value is IModuleDataItem)
                        return (m_Value as IModuleDataItem).Value;
                    else if (m_Value is IModuleDataList)
                        return string.Empty;
                    else if (m_Value is IModuleDataDict)
                        return string.Empty;

                    else return m_Value.ToString();
				default:
				    return string.Empty;
			}
		}

		public bool HasChildren
		{
			get { return m_Childs.Count>0; }
		}

		public bool IsEditable(int nColumnIndex)
		{
			switch(nColumnIndex)
			{
                case 0:
                    return false;
                case 1:
                    return false;
                default:
                    return false;
			}
		}

		public void SetValue(int nColumnIndex,object value)
		{
			switch(nColumnIndex)
			{
                case 0:
                    break;
			}
		}

		#endregion

        #region # IDataElemNode Members

        public IDataElemNode CounterNode
        {
            get
            {
                return m_CounterNode;
            }
            set
            {
                m_CounterNode = value;
            }
        }


        public DiffType DiffToCounter
        {
            get
            {
                return m_DiffToCounter;
            }
            set
            {
                m_DiffToCounter = value;
            }
        }


        /// <summary>
        /// The setter raises a change event on the parent, so the parent must be set before this is
        /// assigned; with a null parent it throws.
        /// </summary>
        public bool AcceptChange
        {
            get
            {
                return m_AcceptChange;
            }
            set
            {
                m_AcceptChange = value;
                TreeTableModelEventArgs args = new TreeTableModelEventArgs(m_Parent, m_Parent.GetIndex(this), this);
                m_Model.RaiseChanged(args);
            }
        }


        public DataElemNodeType NodeType
        {
            get { return m_NodeType; }
        }

        public IModuleDataElem ModuleDataValue
        {
            get { return m_Value; }
        }

        #endregion

        /// <summary>
        /// Children are never reordered, so the diff rows on both sides keep their positions.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            return;
        }

        #region [[ SubAlgorythm ]]

        /// <summary>
        /// Checks if Value instances are equal
        /// </summary>
        /// <param name="obj">item from type DataElemNode</param>
        /// <returns>status of equality</returns>
        public bool EqualValues(object obj)
        {
            IDataElemNode other = obj as IDataElemNode;
            if (other == null)
                return false;

            // Compares the displayed column-1 text, so two list or dict nodes always count as
            // equal here.
            if (this.GetValue(1).Equals(other.GetValue(1)))
                return true;
            else return false;
        }

        /// <summary>
        /// checks if Prop instances are equeal
        /// </summary>
        /// <param name="obj">item from type DataElemNode</param>
        /// <returns>status of equality</returns>
        public bool EqualProps(object obj)
        {
            IDataElemNode other = obj as IDataElemNode;
            if (other == null)
                return false;

            if (this.GetValue(0).Equals(other.GetValue(0)))
                return true;
            else return false;
        }

        #endregion

    }

}
