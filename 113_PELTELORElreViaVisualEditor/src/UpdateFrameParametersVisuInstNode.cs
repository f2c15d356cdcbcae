/*
 * Builds the node for one visualization instance placed in a frame. For a changed visualization it
 * adds two variable trees: the recent interface, flagged as new, and the interface as stored in
 * the frame, flagged as old. If the model asks for it, the node throws
 * UpdateFrameParametersNothingToDoException when both trees are structurally equal. Otherwise it
 * flattens both trees and copies each old value into the matching editable leaf of the new tree,
 * marking that leaf as copied. AreNodesEqual and AreChildrenEqual check equality recursively, and
 * FindAccordingNode matches nodes by type and name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualEditor
{
    public class UpdateFrameParametersVisuInstNode : UpdateFrameParametersNodeBase
    {
        private IVisualObject _vo;
        private IVisualizationNode2 _visNode;
        private int _iVisuIndex;

        /// <summary>
        /// True only for nodes made with the three-argument constructor, which builds no children.
        /// </summary>
        private bool _bNoChanges;

        /// <summary>
        /// Used for visualizations whose parameters have not changed: no visualization node is
        /// kept, the index stays 0 and no variable trees are built.
        /// </summary>
        public UpdateFrameParametersVisuInstNode(UpdateFrameParametersModel model, UpdateFrameParametersFrameNode frameParent, IVisualObject voInstance)
            :base(model,frameParent)
        {
            if (voInstance == null)
                throw new ArgumentNullException("voInstance");

            _vo = voInstance;

            _bNoChanges = true;
        }

        public UpdateFrameParametersVisuInstNode(UpdateFrameParametersModel model, UpdateFrameParametersFrameNode frameParent, IVisualObject voInstance, IVisualizationNode2 visNode, int iInstIndex)
            : base(model,frameParent)
        {
            if (voInstance == null)
                throw new ArgumentNullException("voInstance");
            if (visNode == null)
                throw new ArgumentNullException("visNode");

            _vo = voInstance;
            _visNode = visNode;
            _iVisuIndex = iInstIndex;

            // Builds both variable trees and may throw UpdateFrameParametersNothingToDoException
            // out of this constructor.
            FillChildren();
        }

        internal override string NodeName
        {
            get 
            {
                // Shows the object manager's full name for the visualization object, looked up
                // again each time the property is read.
                return SystemInstances.ObjectMgr.GetFullName(_vo.MetaObject.ProjectHandle,_vo.MetaObject.ObjectGuid);
            }
        }

        internal bool UnchangedParameters
        {
            get { return _bNoChanges; }
        }

        public int VisuInstanceIndexInFrame
        {
            get { return _iVisuIndex; }
        }

        internal override Image NodeImage
        {
            get 
            {
                return UpdateFrameImages.VisuImage;
            }
        }

        /// <summary>
        /// The new-interface tree is added before the old one, so it becomes child 0 and the old
        /// tree becomes child 1.
        /// </summary>
        private void FillChildren()
        {
            UpdateFrameParametersVarRootNode oldVarNode, newVarNode;
            
            //Variablen-Node für Interface der neuen Visualisierung
            AddNewInterfaceNodes( out newVarNode);
            //Variablen-Node für Interface der alten Visualisierung
            AddOriginalInterfaceNodes(out oldVarNode);

            // An unchanged interface aborts construction only when the model asks for it;
            // otherwise the mapping still runs on equal trees.
            if (Model.ThrowNothingTodoException)
                CheckEqualityOldNew(oldVarNode, newVarNode, true);

            DoOldNewInterfaceMapping(oldVarNode, newVarNode);
            
            
        }

        /// <summary>
        /// Prueft die Knoten von oldVars und newVars auf Gleicheit und liefert ggf ein Exception
        /// </summary>
        private bool CheckEqualityOldNew(UpdateFrameParametersVarRootNode oldVars, UpdateFrameParametersVarRootNode newVars, bool bThrowNothingTodo)
        {
            IVisualizationNode2 visNode1, visNode2;
            visNode1 = oldVars.VisualizationNode;
            Debug.Assert(visNode1 != null);
            visNode2 = newVars.VisualizationNode;
            Debug.Assert(visNode2 != null);

            // Compares only the children of the two visualization nodes, not the nodes themselves.
            bool bEqual = AreChildrenEqual(visNode1, visNode2);
            if (bEqual)
                if (bThrowNothingTodo)
                    throw new UpdateFrameParametersNothingToDoException();

            return bEqual;
        }


        /// <summary>
        /// The old tree is built from the visualization node as stored in the frame and is marked
        /// read-only by passing false.
        /// </summary>
        private void AddOriginalInterfaceNodes(out UpdateFrameParametersVarRootNode oldVars)
        {
            oldVars = new UpdateFrameParametersVarRootNode(Model, this, _visNode, false);
            AddChild(oldVars);
        }

        /// <summary>
        /// The new tree is built from a duplicate of the stored node carrying its recent children,
        /// and it is flagged as the new interface.
        /// </summary>
        private void AddNewInterfaceNodes(out UpdateFrameParametersVarRootNode newVars)
        {
            IVisualizationNode2 visNode2;
            if (_visNode is IVisualizationNode4)
            {
                Guid gdContext = this.Model.SearchContext.ObjectGuid;
                // An empty search-context guid falls back to the parent object of the
                // visualization instance.
                if (gdContext == Guid.Empty)
                    gdContext = _vo.MetaObject.ParentObjectGuid;

                visNode2 = ((IVisualizationNode4)_visNode).GetDuplicateWithRecentChildren(Model.SearchContext.ProjectHandle, gdContext);
            }
            else
            {
                // Nodes that are not IVisualizationNode4 get the duplicate without project or
                // context arguments.
                visNode2 = _visNode.GetDuplicateWithRecentChildren();
            }
            newVars = new UpdateFrameParametersVarRootNode(Model, this, visNode2, true);
            AddChild(newVars);
        }


        /// <summary>
        /// Kopiert Got Werte von oldVars nach new fuer alle Patze
        /// </summary>
        private void DoOldNewInterfaceMapping(UpdateFrameParametersVarRootNode oldVars, UpdateFrameParametersVarRootNode newVars)
        {
            Debug.Assert(oldVars != null);
            Debug.Assert(newVars != null);

            // Both trees are flattened in pre-order, so matching considers structured nodes and
            // fields at every depth, not only top-level variables.
            UpdateFrameParametersVariableNode[] oldNodes = GetFlatVariableNodes(oldVars);
            UpdateFrameParametersVariableNode[] newNodes = GetFlatVariableNodes(newVars);

            UpdateFrameParametersVariableNode nodeWithSameName;
            // Each old node copies into at most one new node, but several old nodes can match the
            // same new node; in that case the last one processed wins.
            foreach (UpdateFrameParametersVariableNode nOldNode in oldNodes)
            {
                nodeWithSameName = FindAccordingNode(nOldNode, newNodes);
                if (nodeWithSameName != null && nodeWithSameName.NodeEditable)
                {
                    // The setter throws on a new node that is not a basic type, so only editable
                    // leaves get values; structured nodes are skipped and their fields get them.
                    nodeWithSameName.VariableValue = nOldNode.VariableValue;
                    //Hinweis für Ausgabe in Gui setzen
                    nodeWithSameName.SetCopiedValueAssigned();
                }
            }
        }

        /// <summary>
        /// Two type nodes are equal when their runtime classes match, their type names and names
        /// match ignoring case (null equals only null), their basic-type flags match, their
        /// visibility matches and all their children are pairwise equal in order.
        /// </summary>
        private bool AreNodesEqual(ITypeNode tn1, ITypeNode tn2)
        {
            Debug.Assert(tn1 != null && tn2 != null);

            // Equal runtime types also make the later IBasicTypeNode2 cast of tn2 valid whenever
            // tn1 is one.
            if (tn1.GetType() != tn2.GetType())
                return false;

            //=============Types vergleichen (sofern vorhanden)===========
            
            //null-check
            if ((tn1.Type != null && tn2.Type == null) ||
                (tn1.Type == null && tn2.Type != null))
                return false;

            if(tn1.Type != null)
            {
                Debug.Assert(tn1.Type != null && tn2.Type != null);

                //null-check
                if ((tn1.Type.Name != null && tn2.Type.Name == null) ||
                    (tn1.Type.Name == null && tn2.Type.Name != null))
                    return false;

                if (tn1.Type.Name != null)
                {
                    Debug.Assert(tn1.Type.Name != null && tn2.Type.Name != null);
                    if (string.Compare(tn1.Type.Name, tn2.Type.Name, StringComparison.OrdinalIgnoreCase) != 0)
                        return false;
                }
            }
            //==========
            
            //=============Namen vergleichen (sofern vorhanden)===========

            //null-check
            if ((tn1.Name == null && tn2.Name != null) ||
                (tn1.Name != null && tn2.Name == null))
                return false;

            if (tn1.Name != null &&
                string.Compare(tn1.Name, tn2.Name,StringComparison.OrdinalIgnoreCase) != 0)
                return false;
            //==========

            if (tn1 is IBasicTypeNode2 && ((IBasicTypeNode2)tn1).Flags != ((IBasicTypeNode2)tn2).Flags) return false;
            // A field whose only difference is its visibility still counts as changed.
            if (UpdateFrameUtils.IsNodeVisible(tn1) != UpdateFrameUtils.IsNodeVisible(tn2)) return false;

            //rekursiv Kinder pruefen
            if (!AreChildrenEqual(tn1, tn2))
                return false;

            return true;
        }

        private bool AreChildrenEqual(ITypeNode tn1, ITypeNode tn2)
        {
            // Children are compared by position, so reordering the same variables counts as a
            // change; for example, (A,B) against (B,A) is unequal.
            if (tn1.ChildCount != tn2.ChildCount)
                return false;

            for (int i = 0; i < tn1.ChildCount; i++)
            {
                ITypeNode childOld = tn1.GetChild(i);
                ITypeNode childNew = tn2.GetChild(i);
                if (!AreNodesEqual(childOld, childNew))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The first pass needs both type and name to match, and the second pass accepts either
        /// one. For an old INT named Speed and new nodes [Level:INT, Speed:REAL], the first pass
        /// finds nothing and the second returns Level, because it comes first in the list. Returns
        /// null when neither pass finds a match.
        /// </summary>
        private UpdateFrameParametersVariableNode FindAccordingNode(UpdateFrameParametersVariableNode nodeToSearch, UpdateFrameParametersVariableNode[] nodes)
        {
            string stTypeNameSearch = nodeToSearch.VariableType;
            string stVarNameSearch = nodeToSearch.NodeName;

            UpdateFrameParametersVariableNode result = null;

            //search exact the same name and variable type
            foreach (UpdateFrameParametersVariableNode nOfNodes in nodes)
            {
                if (string.Compare(nOfNodes.VariableType, stTypeNameSearch, StringComparison.OrdinalIgnoreCase) == 0 &&
                    string.Compare(nOfNodes.NodeName, stVarNameSearch, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    result = nOfNodes;
                    break;
                }
            }

            if (result == null)
            {
                //searchsame name or variable type
                foreach (UpdateFrameParametersVariableNode nOfNodes in nodes)
                {
                    if (string.Compare(nOfNodes.VariableType, stTypeNameSearch, StringComparison.OrdinalIgnoreCase) == 0 ||
                        string.Compare(nOfNodes.NodeName, stVarNameSearch, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        result = nOfNodes;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Only VariableNode children are collected; any other kind of child under the root is
        /// skipped along with its whole subtree.
        /// </summary>
        private UpdateFrameParametersVariableNode[] GetFlatVariableNodes(UpdateFrameParametersVarRootNode root)
        {
            Debug.Assert(root != null);

            List<UpdateFrameParametersVariableNode> varList = new List<UpdateFrameParametersVariableNode>();

            UpdateFrameParametersVariableNode varNode;
            
            for (int i = 0; i < root.ChildCount; i++)
            {
                varNode = root.GetChild(i) as UpdateFrameParametersVariableNode;
                if (varNode != null)
                    GetFlatVariableNodesRec(varNode, varList);
            }

            return varList.ToArray();
        }

        private void GetFlatVariableNodesRec(UpdateFrameParametersVariableNode node, List<UpdateFrameParametersVariableNode> allNodes)
        {
            // The parent is added before its children, which gives pre-order.
            allNodes.Add(node);
            UpdateFrameParametersVariableNode child;
            for (int i = 0; i < node.ChildCount; ++i)
            {
                child = node.GetChild(i) as UpdateFrameParametersVariableNode;
                if (child != null)
                {
                    GetFlatVariableNodesRec(child, allNodes);
                }
            }
        }
    }
}
