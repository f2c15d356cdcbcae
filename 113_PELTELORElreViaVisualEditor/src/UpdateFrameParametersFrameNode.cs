/*
 * Builds the tree node for one frame element in the update-frame-parameters view, with one child
 * for each referenced visualization that can be resolved in the project. The constructor validates
 * the element and then calls FillChildren. FillChildren collects the visualization nodes under the
 * element's "FrameReferences" type nodes, resolves each one by name through the search component,
 * and adds a visualization-instance child for it. IsChangedVisualization decides whether that
 * child gets the full old/new parameter comparison or the plain unchanged form. When the model
 * requests it, a frame that ends up with no children throws
 * UpdateFrameParametersNothingToDoException out of the constructor.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualEditor
{
    public class UpdateFrameParametersFrameNode : UpdateFrameParametersNodeBase
    {
        private IVisualElem _frameElem;

        public UpdateFrameParametersFrameNode(UpdateFrameParametersModel model, UpdateFrameParametersVisuNode visuParent, IVisualElem elemFrame)
            :base(model,visuParent)
        {
            // FillChildren reads the element's description tree, so a null or non-frame element is
            // rejected before any work starts.
            if (elemFrame == null)
                throw new ArgumentNullException("elemFrame");

            if (!elemFrame.IsFrame)
                throw new ArgumentException("No frame element","elemFrame");

            Debug.Assert(elemFrame.FrameInformation != null);

            _frameElem = elemFrame;

            // Runs last so that _frameElem is already set; any
            // UpdateFrameParametersNothingToDoException thrown here propagates to the code
            // constructing this frame node.
            FillChildren();
        }

        internal override string NodeName
        {
            get 
            {
                return _frameElem.InstanceName;
            }
        }

        public Guid ElementIdentification
        {
            get
            {
                return _frameElem.Identification;
            }
        }

        internal override Image NodeImage
        {
            get 
            {
                return UpdateFrameImages.FrameImage;
            }
        }

        private void FillChildren()
        {
            IVisualObjectSearchAlgorithms2 searchComp = 
                (IVisualObjectSearchAlgorithms2)ComponentManager.Singleton.CreateInstance(Guids.VisualObjectSearchAlgorithms);

            //alle Visualnodes der Ref
            ITypeNode[] referenceSpec = Utilities.FindTypeNodesByAttribute(_frameElem.DescriptionTree, "FrameReferences");
            Debug.Assert(referenceSpec != null);
            IVisualizationNode[] visNodes = UpdateFrameUtils.FindAllVisualizationNodes(referenceSpec);

            for (int i = 0; i < visNodes.Length; i++)
            {
                IVisualizationNode2 visuNode = visNodes[i] as IVisualizationNode2;
                // Only IVisualizationNode2 entries carry a referenced visualization name, so any
                // other node type aborts the whole frame.
                if (visuNode == null)
                    throw new NotSupportedException(Strings.UpdateFramesNotSupported);

                string visuName = visuNode.ReferencedVisualization;

                int projHandle;
                Guid gdVisu;
                // A visualization that cannot be found by name gets no child node and causes no
                // error.
                if (searchComp.FindVisualization(visuName,Model.SearchContext.ProjectHandle, out projHandle,out gdVisu))
                {
                    IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToRead(projHandle, gdVisu);
                    IVisualObject visu = (IVisualObject)mo.Object;
                    try
                    {
                        // Changed visualizations get the five-argument node, which compares old
                        // and new interfaces and receives i, the position in visNodes, as its
                        // index in the frame; the others get a node marked as having unchanged
                        // parameters.
                        if (IsChangedVisualization(projHandle, gdVisu))
                            AddChild(new UpdateFrameParametersVisuInstNode(Model, this, visu,visuNode,i));
                        else
                            AddChild(new UpdateFrameParametersVisuInstNode(Model,this,visu));
                    }
                    catch (UpdateFrameParametersNothingToDoException)
                    {/*no changes --> do not add node*/}
                }
            }

            if (Model.ThrowNothingTodoException && ChildCount == 0)
                throw new UpdateFrameParametersNothingToDoException();
        }

        private bool IsChangedVisualization(int iProjectHandle, Guid gdVisu)
        {
            // A null list means no filter was given, so every visualization counts as changed; a
            // non-null list needs a match on both project handle and object guid.
            IMetaObjectStub[] changedVisuStubs = Model.ChangedVisualizations;
            if (changedVisuStubs != null)
            {
                foreach (IMetaObjectStub stub in changedVisuStubs)
                {
                    if (iProjectHandle == stub.ProjectHandle && gdVisu == stub.ObjectGuid)
                        return true;
                }
                return false;
            }
            else
                return true;
        }

    }
}
