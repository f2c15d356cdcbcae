/*
 * Groups the variables of one visualization interface under a single node, either the recent
 * interface or the previous one, as chosen by the constructor flag. The flag selects the label and
 * the icon. It is also handed down to every variable child, where it decides editability.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
    public class UpdateFrameParametersVarRootNode : UpdateFrameParametersNodeBase
    {
        private bool _bNewInterface;
        private IVisualizationNode2 _visNode;

        public UpdateFrameParametersVarRootNode(UpdateFrameParametersModel model, UpdateFrameParametersVisuInstNode parent, IVisualizationNode2 visNode, bool bNewInterface)
            :base(model, parent)
        {
            if (visNode == null)
                throw new ArgumentNullException("visNode2");

            _visNode = visNode;
            _bNewInterface = bNewInterface;

            FillChildren();
        }

        internal IVisualizationNode2 VisualizationNode
        {
            get { return _visNode; }
        }

        internal bool NewInterfaceNode
        {
            get { return _bNewInterface; }
        }

        internal override string NodeName
        {
            get 
            {
                string sNewInterfaceName = string.Format("({0})", Strings.RecentVars);
                string sOldInterfaceName = string.Format("({0})", Strings.PreviousVars);

                // False shows the previous-variables label and true shows the recent-variables
                // label, both wrapped in parentheses.
                if (!_bNewInterface)
                    return sOldInterfaceName;
                else
                    return sNewInterfaceName;
            }
        }

        internal override Image NodeImage
        {
            get 
            {
                if (!_bNewInterface)
                    return UpdateFrameImages.ParametersOld;
                else
                    return UpdateFrameImages.ParametersNew;
            }
        }

        private void FillChildren()

        {
            // Only visible type nodes get a child, and each child builds its own subtree, so the
            // whole visible interface tree exists as soon as construction finishes.
            foreach (ITypeNode tn in _visNode)
            {
                if (UpdateFrameUtils.IsNodeVisible(tn))
                    AddChild(new UpdateFrameParametersVariableNode(Model, this, tn, _bNewInterface));
            }
        }
    }
}
