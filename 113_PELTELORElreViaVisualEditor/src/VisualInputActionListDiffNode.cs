/*
 * Represents the input actions of one event of one element as a list node. It rebuilds that action
 * list from its children and the given insertions and deletions, placed by virtual index. The
 * element is found by Id, including sub-elements, and the event by its number. The result is
 * written back through SetInputActions. When the element's input configuration does not implement
 * IInputConfiguration2, nothing is changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.VisualEditor
{
    internal sealed class VisualInputActionListDiffNode : IconStringDiffNode, IDiffGenericListNode
    {  
        /// <summary>
        /// Element Id, event number and action number fixed at construction; the merge uses the
        /// element Id and event number.
        /// </summary>
        private Int32 _elementId;
        private Int32 _eventNr;
        private Int32 _actionNr;

        internal VisualInputActionListDiffNode(IDiffGenericContentProviderBase provider, String @string, Icon icon, Int32 elementId, Int32 eventNr, Int32 actionNr) : base(provider, @string, icon)
        {
            _elementId = elementId;
            _eventNr = eventNr;
            _actionNr = actionNr;
        }

        #region IDiffGenericNode Members

        public override Boolean EqualsFlat(IDiffGenericNode other)
        {
            return true;
        }
        
        #endregion IDiffGenericNode Members

        #region IDiffGenericListNode Members

        /// <summary>
        /// Walks the children in order and places each insertion in the gap before the first child
        /// whose index exceeds it. For example, children at 1 and 3, an insertion at 2 and a
        /// deletion of 3 give [child 1, inserted]; an insertion at 5 would be appended after the
        /// walk.
        /// </summary>
        public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            IVisualObject visualObject = obj as IVisualObject;
            System.Diagnostics.Debug.Assert(visualObject != null, "visualObject != null");
            
            IVisualElem visualElem = Utilities.FindElementByIdWithSubElements(_elementId, visualObject.VisualElemList);
            
            if (visualElem.InputConfiguration is IInputConfiguration2)
            {                
                IInputConfiguration2 inputConfiguration = visualElem.InputConfiguration as IInputConfiguration2;

                IInputEvent inputEvent = visualElem.InputConfiguration.InputEvents[_eventNr] as IInputEvent;

                List<IInputAction> inputActionList = new List<IInputAction>();
                // Tracks the previous child's virtual index, starting at 0.
                int virtIndex = 0;

                foreach (IInputActionDiffGenericNode listMember in ChildNodes)
                {
                    bool bDeletion = false;

                    // A child is dropped when any deletion has the same virtual index.
                    if (deletions != null)
                    {
                        foreach (IInputActionDiffGenericNode deleted in deletions)
                        {
                            if(listMember.VirtualIndex == deleted.VirtualIndex)
                                bDeletion = true;
                        }
                    }
                
                    if (insertions != null)
                    {
                        foreach (IInputActionDiffGenericNode inserted in insertions)
                        {
                            // Only an index strictly between the previous child's index and this
                            // child's index is placed here; insertions within one gap keep the
                            // order of the insertions sequence.
                            if (virtIndex < inserted.VirtualIndex && inserted.VirtualIndex < listMember.VirtualIndex)
                            {
                                inputActionList.Add(inserted.InputAction);
                            }                        
                        }
                    }

                    if(!bDeletion)
                        inputActionList.Add(listMember.InputAction);

                    virtIndex = listMember.VirtualIndex;
                }

                // Insertions beyond the last child's index are appended at the end.
                if (insertions != null)
                {
                    foreach (IInputActionDiffGenericNode inserted in insertions)
                    {
                        if (virtIndex < inserted.VirtualIndex)
                        {
                            inputActionList.Add(inserted.InputAction);
                        }
                    }
                }

                inputConfiguration.SetInputActions(inputEvent, inputActionList.AsEnumerable<IInputAction>());
            }
        }
        
        #endregion IDiffGenericListNode Members
    }
}
