/*
 * Wraps one plain value as a node in a generic diff tree. Equality uses the value stored at
 * construction. The displayed text prefers a modification recorded for this node in the shared
 * modifications table. Writing back goes through the assignment delegate given at construction,
 * which receives the target visual object and a value, so the node itself does not decide which
 * property is set.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    #region internal class ValueDiffNode
    internal sealed class ValueDiffNode : VisualDiffNodeBase, IDiffGenericNodeWithSimpleValue
    {
        /// <summary>
        /// Value read when the node was built; it is compared in EqualsFlat and exposed through
        /// Value, and it is never replaced.
        /// </summary>
        readonly object _value;
        readonly IDiffGenericModificationsTable _modificationsTable;
        readonly AssignmentDelegate _delegate;

        internal ValueDiffNode(IDiffGenericContentProviderBase provider,
                               IDiffGenericModificationsTable modificationsTable,
                               object value, AssignmentDelegate assignDelegate)
            : base(provider)
        {
            #region Preconditions
            Debug.Assert(modificationsTable != null, "modificationsTable != null");
            Debug.Assert(assignDelegate != null, "assignDelegate != null");
            #endregion

            _modificationsTable = modificationsTable;
            _value = value;
            _delegate = assignDelegate;
        }

        /// <summary>
        /// Flat equality ignores children and compares only the stored values through
        /// Object.Equals, so two null values count as equal and a node of another type is unequal.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            ValueDiffNode other = other_ as ValueDiffNode;
            if (other == null)
            {
                return false;
            }
            return Object.Equals(_value, other._value);
        }

        public override string GetString()
        {
            object effectiveValue;
            // if there's a modification on this node, return this value, since WE have
            // to live with our modifications
            if (_modificationsTable.TryGetAcceptValue(this, out effectiveValue))
            {
                // have to use modification
                return GetString(effectiveValue);
            }
            // else use old value
            return GetString(_value);
        }

        /// <summary>
        /// A null value renders as an empty string; any other value renders as its ToString result.
        /// </summary>
        private string GetString(object effectiveValue)
        {
            if (effectiveValue == null)
            {
                return "";
            }
            return effectiveValue.ToString();
        }

        #region IDiffGenericNodeWithSimpleValue Members

        /// <summary>
        /// The modifiable object is expected to be a visual object (asserted in debug builds); the
        /// delegate then performs the actual assignment of the given value.
        /// </summary>
        public void AssignValue(IObject modifiableObject, object value)
        {
            IVisualObject visualObject = modifiableObject as IVisualObject;
            Debug.Assert(visualObject != null, "visualObject != null");
            _delegate.Invoke(visualObject, value);
        }

        public object Value => _value;
        #endregion
    }
    #endregion
}
