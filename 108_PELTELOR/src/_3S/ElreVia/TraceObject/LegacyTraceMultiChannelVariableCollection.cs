/*
 * Presents a diagram's variables as a list that holds at most one element, kept in a single field.
 * The constructor may seed that element. Afterwards it can be replaced through the indexer at
 * position 0, or set by Add or Insert only while the collection is empty. Clear, Remove and
 * RemoveAt always throw, so once filled the collection never shrinks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.TraceObject
{
    class LegacyTraceMultiChannelVariableCollection : LegacyTraceDiagramVariableCollectionBase
    {
        /// <summary>
        /// A null argument leaves the collection empty, with Count 0.
        /// </summary>
        internal LegacyTraceMultiChannelVariableCollection(ITraceVariable optVar)
        {
            if (optVar != null)
            {
                _optVar = CreateVar(optVar);
            }
        }

        public override ITraceDiagramVariable this[int index]
        {
            get
            {
                // Only index 0 passes this check, and only when an element exists, so the getter
                // always returns the single element.
                if (index >= Count || index < 0)
                {
                    throw new IndexOutOfRangeException("index");
                }

                return _optVar;
            }
            // Index 0 is accepted even while the collection is empty, which is how Add and Insert
            // place the first element; null is rejected, so Count cannot drop back to 0.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("LegacyTraceSingleChannelVariables.indexer");
                }

                if (index != 0)
                {
                    throw new IndexOutOfRangeException("index");
                }

                _optVar = value;
            }
        }

        public override int Count
        {
            get 
            {
                if (_optVar == null)
                {
                    return 0;
                }

                return 1;
            }
        }

        /// <summary>
        /// Succeeds only once: after the first element, Count is 1 and every further call throws.
        /// </summary>
        public override void Add(ITraceDiagramVariable item)
        {
            if (Count == 0)
            {
                this[0] = item;
            }
            else
            {
                throw new InvalidOperationException("Adding variables to diagrams is not supported in legacy mode");
            }
        }

        public override void Clear()
        {
            throw new InvalidOperationException("Clearing variables within diagrams is not supported in legacy mode");
        }

        public override bool Contains(ITraceDiagramVariable item)
        {
            return !(IndexOf(item) == -1);
        }

        /// <summary>
        /// Copies zero or one element to arrayIndex; out-of-range positions are left to the array's
        /// own bounds check.
        /// </summary>
        public override void CopyTo(ITraceDiagramVariable[] array, int arrayIndex)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }

            if (_optVar != null)
            {
                array[arrayIndex] = _optVar;
            }
        }

        public override IEnumerator<ITraceDiagramVariable> GetEnumerator()
        {
            if (_optVar != null)
            {
                yield return _optVar;
            }
        }

        public override int IndexOf(ITraceDiagramVariable item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // Matching is by reference, not by Equals, so an equal but distinct variable gives -1.
            if (_optVar != null && (object)item == (object)_optVar)
            {
                return 0;
            }

            return -1;
        }

        public override void Insert(int index, ITraceDiagramVariable item)
        {
            if (Count == 0 && index == 0)
            {
                this[0] = item;
            }
            else
            {
                throw new InvalidOperationException("Adding variables to diagrams is not supported in legacy mode");
            }
        }

        public override bool Remove(ITraceDiagramVariable item)
        {
            throw new InvalidOperationException("Removing variables from diagrams is not supported in legacy mode");
        }

        public override void RemoveAt(int index)
        {
            throw new InvalidOperationException("Removing variables from diagrams is not supported in legacy mode");
        }

        private ITraceDiagramVariable _optVar = null;
    }
}
