/*
 * Presents every trace variable of a trace record as an editable list, each one converted with the
 * base class's CreateVar when the collection is built. After construction the class is a plain
 * list backed by _vars, and Add, Insert, IndexOf and the indexer setter reject null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TraceObject
{
    class LegacyTraceSingleChannelVariableCollection : LegacyTraceDiagramVariableCollectionBase
    {
        internal LegacyTraceSingleChannelVariableCollection(TraceRecord tr)
        {
            Debug.Assert(tr != null, "tr != null");

            // Entries of the record's variable list that are not ITraceVariable are skipped, so
            // Count can be lower than that list's size.
            foreach (Object traceVariableObject in tr.VariableList)
            {
                ITraceVariable traceVar = traceVariableObject as ITraceVariable;
                if (traceVar != null)
                {
                    _vars.Add(CreateVar(traceVar));
                }
            }
        }

        /// <summary>
        /// Index range checks are left to _vars.
        /// </summary>
        public override ITraceDiagramVariable this[int index]
        {
            get
            {
                return _vars[index];
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("LegacyTraceSingleChannelVariables.indexer");
                }

                _vars[index] = value;
            }
        }

        public override int Count
        {
            get
            {
                return _vars.Count;
            }
        }

        public override void Add(ITraceDiagramVariable item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            _vars.Add(item);
        }

        public override void Clear()
        {
            _vars.Clear();
        }

        public override bool Contains(ITraceDiagramVariable item)
        {
            return IndexOf(item) >= 0;
        }

        public override void CopyTo(ITraceDiagramVariable[] array, int arrayIndex)
        {
            _vars.CopyTo(array, arrayIndex);
        }

        public override IEnumerator<ITraceDiagramVariable> GetEnumerator()
        {
            return _vars.GetEnumerator();
        }

        /// <summary>
        /// Because null is rejected here, Contains(null) throws instead of returning false.
        /// </summary>
        public override int IndexOf(ITraceDiagramVariable item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            return _vars.IndexOf(item);
        }

        public override void Insert(int index, ITraceDiagramVariable item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            _vars.Insert(index, item);
        }

        /// <summary>
        /// Remove and RemoveAt do no checks of their own, so their result on null or out-of-range
        /// input depends on _vars.
        /// </summary>
        public override bool Remove(ITraceDiagramVariable item)
        {
            return _vars.Remove(item);
        }

        public override void RemoveAt(int index)
        {
            _vars.RemoveAt(index);
        }

        private readonly LList<ITraceDiagramVariable> _vars = new LList<ITraceDiagramVariable>();
    }
}
