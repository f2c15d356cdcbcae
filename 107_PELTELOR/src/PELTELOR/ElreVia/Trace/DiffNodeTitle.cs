/*
 * Builds a tree of diff nodes over trace settings for a generic compare and merge. Title and list
 * nodes group children under a fixed caption, variable nodes stand for trace variables by their
 * name, and value nodes wrap one value with caller-supplied formatting, equality and write-back
 * delegates. List nodes hand insertions and deletions to a list-modification algorithm taken from
 * the environment. That algorithm writes the merged order back through TraceVarsListAdapter, which
 * rebuilds the record's variable list.
 */
using PELTELOR.ElreVia.ProjectCompare;
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using System.Drawing;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Trace
{
    class DiffNodeTitle : IDiffGenericNode
    {
        private LList<IDiffGenericNode> m_children;
        private readonly string m_stTitle;

        public DiffNodeTitle(string stTitle)
        {
            m_children = new LList<IDiffGenericNode>();
            m_stTitle = stTitle;
        }

        public IList<IDiffGenericNode> ChildNodes
        {
            get { return m_children; }
        }

        /// <summary>
        /// Matches a DiffNodeTitle or any subclass with the same title; children are not compared.
        /// So a DiffNodeVariable and a plain title node with equal strings match flat.
        /// </summary>
        public virtual bool EqualsFlat(IDiffGenericNode other)
        {
            var otherAsThis = other as DiffNodeTitle;
            return otherAsThis != null && otherAsThis.GetString() == GetString();
        }

        public virtual Icon Icon
        {
            get { return null; }
        }

        public string GetString()
        {
            return m_stTitle;
        }

        internal void AddChild(IDiffGenericNode node)
        {
            Debug.Assert(node != null);
            m_children.Add(node);
        }
    }

    /// <summary>
    /// The node's title is the variable's name, so EqualsFlat inherited from DiffNodeTitle pairs
    /// variables by name.
    /// </summary>
    class DiffNodeVariable
       : DiffNodeTitle, IDiffGenericListMemberNode, IDiffGenericNodeWithSimpleValue
    {
        /// <summary>
        /// Stays -1 until the list algorithm assigns a position through VirtualIndex.
        /// </summary>
        int m_vidx;
        ITraceVariable3 m_tv;
        readonly Action<ITraceRecord, object> m_assignValue;

        public DiffNodeVariable(ITraceVariable3 tv, Action<ITraceRecord, object> assignValue)
            : base(((ITraceMgrVariable)tv).stVariableName)
        {
            m_vidx = -1;
            m_tv = tv;
            m_assignValue = assignValue;
        }

        public int VirtualIndex
        {
            get { return m_vidx; }
            set { m_vidx = value; }
        }

        public ITraceVariable3 Variable
        {
            get { return m_tv; }
        }

        public object Value
        {
            // The simple value is the variable name, not its settings, so value comparison also
            // goes by name.
            get { return ((ITraceMgrVariable)Variable).stVariableName; }
        }

        public void AssignValue(IObject modifiableObject, object value)
        {
            // The delegate receives the object's Record, whereas DiffNodeValue passes the trace
            // object itself.
            ITraceObject6 obj = (ITraceObject6)modifiableObject;
            m_assignValue(obj.Record, value);
        }
    }

    class DiffNodeValue
        : IDiffGenericNode, IDiffGenericNodeWithSimpleValue
    {
        private readonly object m_value;
        readonly Func<object, string> m_toStr;
        readonly System.Collections.IEqualityComparer m_eq;
        readonly Action<ITraceObject6, object> m_assignValue;

        public DiffNodeValue(object value, Func<object, string> toStr, System.Collections.IEqualityComparer eq, Action<ITraceObject6, object> assignValue)
        {
            m_value = value;
            m_toStr = toStr;
            m_eq = eq;
            m_assignValue = assignValue;
        }

        public IList<IDiffGenericNode> ChildNodes
        {
            // A value node is a leaf: each call returns a new empty array.
            get { return new IDiffGenericNode[0]; }
        }

        public virtual bool EqualsFlat(IDiffGenericNode other)
        {
            var otherAsThis = other as DiffNodeValue;
            // Equality is delegated to the supplied non-generic comparer, so how null or boxed
            // values compare depends on it.
            return otherAsThis != null && m_eq.Equals(this.Value, otherAsThis.Value);
        }

        public virtual Icon Icon
        {
            get { return null; }
        }

        public string GetString()
        {
            // The display text comes from the supplied delegate, which is called on each request.
            return m_toStr(this.Value);
        }

        public object Value
        {
            get { return m_value; }
        }

        public void AssignValue(IObject modifiableObject, object value)
        {
            ITraceObject6 obj = (ITraceObject6)modifiableObject;
            m_assignValue(obj, value);
        }
    }

    class DiffNodeList : IDiffGenericListNode
    {
        private LList<IDiffGenericNode> m_children;
        private readonly string m_stTitle;

        public DiffNodeList(string stTitle)
        {
            m_children = new LList<IDiffGenericNode>();
            m_stTitle = stTitle;
        }

        public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            // Casting throws if obj is not an ITraceObject6.
            var ito = (ITraceObject6)obj;
            var alg = APEnvironment.CreateDiffGenericListModification();
            var listAdapter = new TraceVarsListAdapter(ito);
            // The algorithm applies the changes against this node's children and then calls
            // AssignListContent on the adapter with the final order.
            alg.ExecuteListModifications(listAdapter, this, insertions, deletions);
        }

        public IList<IDiffGenericNode> ChildNodes
        {
            get { return m_children; }
        }

        public bool EqualsFlat(IDiffGenericNode other)
        {
            var otherAsThis = other as DiffNodeList;
            return otherAsThis != null && otherAsThis.GetString() == GetString();
        }

        public Icon Icon
        {
            get { return null; }
        }

        public string GetString()
        {
            return m_stTitle;
        }

        internal void AddChild(IDiffGenericNode node)
        {
            Debug.Assert(node != null);
            m_children.Add(node);
        }
    }

    class TraceVarsListAdapter : IDiffGenericListModificationAdapter
    {
        readonly ITraceObject6 m_to;

        public TraceVarsListAdapter(ITraceObject6 to)
        {
            m_to = to;
        }

        /// <summary>
        /// Throws InvalidCastException for members that are not DiffNodeVariable nodes.
        /// </summary>
        public object MapOriginalListMemberToContent(IDiffGenericListMemberNode listMember)
        {
            return ((DiffNodeVariable)listMember).Variable;
        }

        public void AssignListContent(IEnumerable<IDiffGenericListModificationAssignmentBase> resultingList)
        {
            var tvl = m_to.Record.VariableList;
            // Clearing first and re-adding in order leaves the list matching resultingList entry
            // for entry.
            tvl.Clear();

            foreach (var entry in resultingList)
            {
                // An entry either carries a raw value or points back to a list member node; each
                // entry is tested for both kinds.
                var vlmAssignv = entry as IDiffGenericListModificationAssignmentValue;
                var vlmAssignlm = entry as IDiffGenericListModificationAssignmentListMember;

                ITraceVariable3 origOb;
                if (vlmAssignv != null)
                {
                    // A value that is not an ITraceVariable3 yields null here.
                    origOb = vlmAssignv.Value as ITraceVariable3;
                }
                else if (vlmAssignlm != null)
                {
                    // If the member is not a DiffNodeVariable, the as-cast gives null and
                    // .Variable throws NullReferenceException.
                    origOb = (vlmAssignlm.ListMember as DiffNodeVariable).Variable;
                }
                else
                {
                    // Entries of neither kind are reported in debug builds and skipped, so they
                    // never reach the list.
                    Debug.Fail("Internal error");
                    continue;
                }

                Debug.Assert(origOb != null);
                tvl.Add(origOb);
            }
        }
    }
}
