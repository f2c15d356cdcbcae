/*
 * Represents a list of visual elements in the diff tree, whose children are per-element diff
 * nodes. The list is either the nested elements of one container element or, when no element is
 * given, the top-level element list of a visual object. Merging builds a sorted list keyed by
 * virtual index. Each current element's index comes from the child node with the same Id, or from
 * the index recorded when this node inserted that element. Inserted elements are then added at
 * their indices, deleted indices are removed, and the ordered result is written back. EqualsFlat
 * returns true, so the list node itself never counts as a change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;

using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualEditor
{
    internal sealed class VisualElemListDiffNode : IconStringDiffNode, IDiffGenericListNode, IDiffGenericListComparisonDisableOpposeChanges
    {
        /// <summary>
        /// Container whose nested elements form the list; null means the top-level element list.
        /// </summary>
        private IVisualElem6 _visualElem;

        /// <summary>
        /// Maps each element this node inserted to its virtual index; entries persist across merges
        /// and are only ever added.
        /// </summary>
        private Hashtable _htAddedElements = new Hashtable();

        internal VisualElemListDiffNode(IDiffGenericContentProviderBase provider, IVisualElem6 visualElem, String @string, Icon icon) : base(provider, @string, icon)
        {
            _visualElem = visualElem;
        }

        #region IDiffGenericNode Members

        public override Boolean EqualsFlat(IDiffGenericNode other)
        {
            return true;
        }
        
        #endregion IDiffGenericNode Members

        #region IDiffGenericListNode Members

        /// <summary>
        /// Works on the target object passed in: the container is looked up again by Id there, so
        /// the change lands on that object's element.
        /// </summary>
        public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            IVisualObject visualObject = obj as IVisualObject;
            System.Diagnostics.Debug.Assert(visualObject != null, "visualObject != null");
            
            IVisualElemList visualElemList = visualObject.VisualElemList;    

            IVisualElem6 visualElem = null;

            IVisualElem[] nestedElements = null;

            if (_visualElem != null)
            {
                visualElem = Utilities.FindElementById(_visualElem.Id, visualElemList) as IVisualElem6; 
                nestedElements = ((IVisualElem5)visualElem).NestedElements;               
            }
            else
            {
                // Top level: the current list is copied into an array so it can be indexed the
                // same way as nested elements.
                List<IVisualElem> elementList = new List<IVisualElem>();

                for (int i = 0; i < visualElemList.Count; i++)
                {
                    elementList.Add(visualElemList.GetVisualElem(i));
                }

                nestedElements = elementList.ToArray();
            }            

            // insert elements considering virtual indices
            SortedList<int, IVisualElem6> virtIndex2VisualElem = new SortedList<int, IVisualElem6>();
            
            // SortedList keeps ascending key order; for example, existing indices 0 and 2 plus an
            // insertion at 1 yield the order 0, 1, 2.
            InsertVisualElemsAtVirtualIndex(nestedElements, virtIndex2VisualElem);

            if (insertions != null)
            {
                foreach (IDiffGenericListMemberNode inserted in insertions)
                {
                    // An inserted index must not collide with an existing one; SortedList.Add
                    // throws ArgumentException on a duplicate key.
                    System.Diagnostics.Debug.Assert(!virtIndex2VisualElem.ContainsKey(inserted.VirtualIndex), "!virtIndex2VisualElem.ContainsKey(inserted.VirtualIndex)");

                    VisualElemDiffNode diffNode = inserted as VisualElemDiffNode;
                    System.Diagnostics.Debug.Assert(diffNode != null, "diffNode != null");

                    virtIndex2VisualElem.Add(inserted.VirtualIndex, diffNode.VisualElem);

                    // store the added elements in case elements being inserted earlier are to be assigned after elements that are being inserted later
                    // insert order does not work then! with hashtable workaround previously placed elements that are are still added get the right virtual index
                    if (!_htAddedElements.ContainsKey(diffNode.VisualElem))
                        _htAddedElements.Add(diffNode.VisualElem, inserted.VirtualIndex);
                }
            }

            if (deletions != null)
            {
                foreach (var deleted in deletions)
                {
                    // Deletions are removed by index; Remove on a key that is not present does
                    // nothing.
                    virtIndex2VisualElem.Remove(deleted.VirtualIndex);
                }
            }

            // Container: its nested elements are replaced by the sorted array.
            if (_visualElem != null)
            {
                List<IVisualElem> elementList = new List<IVisualElem>();
                foreach (var elem in virtIndex2VisualElem.Values)
                    elementList.Add(elem);                
                ((IVisualElem5)visualElem).NestedElements = elementList.ToArray();
            }
            else
            {
                // Top level: the list is emptied by repeatedly removing its first entry, then
                // refilled in index order.
                while (visualElemList.Count > 0)
                {
                    IVisualElem visualElemToBeRemoved = visualElemList[0];
                    visualElemList.Remove(visualElemToBeRemoved);
                }

                foreach (IVisualElem visElem in virtIndex2VisualElem.Values)
                    visualElemList.Add(visElem);
            }
        }

        /// <summary>
        /// Inserts a number of visual elements into a sorted list which keys refer to the &lt;virtual insertion index&gt; of the visual elements.
        /// </summary>
        /// <param name="visualElements">The visual elements to be inserted into the collection.</param>
        /// <param name="virtIndex2VisualElem">Contains all (unordered and incomplete) visual elements with the virtual index as key. It will contain all visual elements after method execution.</param>
        private void InsertVisualElemsAtVirtualIndex(IVisualElem[] visualElements, SortedList<int, IVisualElem6> virtIndex2VisualElem)
        {
            System.Diagnostics.Debug.Assert(visualElements != null, "visualElements != null");
            System.Diagnostics.Debug.Assert(virtIndex2VisualElem != null, "virtIndex2VisualElem != null");

            for (int i = 0; i < visualElements.Length; i++)
            {
                IVisualElem6 visualElem = visualElements[i] as IVisualElem6;

                // Throws InvalidOperationException when no index can be found for the element.
                int index = DeriveVirtualIndex(visualElem);

                System.Diagnostics.Debug.Assert(!virtIndex2VisualElem.ContainsKey(index), "!virtIndex2VisualElem.ContainsKey(index)");
                virtIndex2VisualElem.Add(index, visualElem);
            }
        }

        /// <summary>
        /// Searches the children by Id first, then the recorded insertions. For example, an element
        /// with Id 7 whose child node has VirtualIndex 3 maps to 3.
        /// </summary>
        private int DeriveVirtualIndex(IVisualElem6 visualElem)
        {
            System.Diagnostics.Debug.Assert(visualElem != null, "visualElem != null");

            for (int i = 0; i < ChildNodes.Count; i++)
            {
                VisualElemDiffNode diffNode = ChildNodes[i] as VisualElemDiffNode;
                System.Diagnostics.Debug.Assert(diffNode != null, "diffNode != null");

                if (diffNode.Id == visualElem.Id)
                {
                    return diffNode.VirtualIndex;
                }
            }                

            if (_htAddedElements.ContainsKey(visualElem))
                return (int)_htAddedElements[visualElem];
                
            System.Diagnostics.Debug.Fail("Unexpected visual elem for deriving virtual index");
            throw new InvalidOperationException("Unexpected visual elem for deriving virtual index");
        }

        #endregion IDiffGenericListNode Members
    }
}
