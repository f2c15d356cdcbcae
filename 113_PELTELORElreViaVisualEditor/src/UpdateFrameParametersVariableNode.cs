/*
 * Represents one variable, or one field of a structured variable, in a parameter tree. It wraps an
 * ITypeNode and recursively adds a child for every visible sub-node. Only basic-type leaves in the
 * new interface can be edited, and their values are read and written straight through to the
 * underlying type node. The background colour shows whether such a leaf is still empty, still
 * holds the value copied from the old interface, or has been edited since.
 */
using System;
using PELTELOR.ElreVia.VisualElem;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor
{
    public class UpdateFrameParametersVariableNode : UpdateFrameParametersNodeBase
    {
        private ITypeNode _node;
        private bool _bNewInterface;
        
        /// <summary>
        /// Snapshot of the value at the moment it was copied from the old interface; it stays null
        /// until SetCopiedValueAssigned is called.
        /// </summary>
        private string _stCopiedValue;

        public UpdateFrameParametersVariableNode(UpdateFrameParametersModel model, UpdateFrameParametersNodeBase parent, ITypeNode node, bool bNewInterface)
            : base(model, parent)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            _node = node;
            _bNewInterface = bNewInterface;

            FillChildren(); 
        }

        internal override string NodeName
        {
            get 
            {
                if (_node.Name == null)
                    return string.Empty;
                else
                    return _node.Name;
            }
        }

        internal override bool NodeEditable
        {
            get
            {
                return _bNewInterface  &&
                       ChildCount == 0 &&
                       _node is IBasicTypeNode;
            }
        }

        internal override Image NodeImage
        {
            get 
            {
                if (_node is IBasicTypeNode2)
                {
                    IBasicTypeNode2 btInOut = (IBasicTypeNode2)_node;
                    // VarInOut is checked first, so a node with both flags shows the in-out icon;
                    // a node with neither flag, or one that is not an IBasicTypeNode2, gets no
                    // icon.
                    if (btInOut.HasFlag(BasicTypeNodeFlags.VarInOut))
                        return UpdateFrameImages.VarinoutImage;
                    else if (btInOut.HasFlag(BasicTypeNodeFlags.VarInput))
                        return UpdateFrameImages.VarinputImage;
                }
                return null;
            }
        }

        internal override string VariableType
        {
            get
            {
                // Upper-cased for display; FindAccordingNode compares type names
                // case-insensitively anyway.
                return _node.Type.Name.ToUpperInvariant();
            }
        }

        internal override string VariableValue
        {
            get 
            {
                IBasicTypeNode var = _node as IBasicTypeNode;
                if (var != null)
                    if (var.Value == null)
                        return string.Empty;
                    else
                        return var.Value.ToString();
                else
                    return string.Empty;
            }
            set
            {
                // Writing to a non-basic node throws before RaiseValueChanged is reached, so a
                // refused value raises no change event.
                if (_node is IBasicTypeNode)
                    ((IBasicTypeNode)_node).Value = value;
                else
                    throw new InvalidOperationException("This node is read-only");
                RaiseValueChanged();
            }
        }

        internal void SetCopiedValueAssigned()
        {
            if(!_bNewInterface)
                throw new InvalidOperationException("This node is read-only");
            
            // Records the current value so BackColor can later tell whether the user has changed
            // it; old-interface nodes refuse this.
            _stCopiedValue = this.VariableValue;
        }

        public override Color BackColor
        {
            get
            {
                if (this.NodeEditable)
                {
                    // The order matters: the empty check comes before the copied check, so a
                    // copied empty value still shows as not configured. For example, copied "5"
                    // then edited to "7" shows as edited, and setting it back to "5" shows as
                    // copied again.
                    if (VariableValue.Length == 0)
                        return UpdateFrameParametersColors.NothingConfiguredYet;

                    if (_stCopiedValue != null &&
                        _stCopiedValue == VariableValue)
                        return UpdateFrameParametersColors.OldValueCopied;

                    return UpdateFrameParametersColors.ValueEdited;
                }

                return base.BackColor;
            }
        }

        private void FillChildren()
        {
            // Basic-type nodes are treated as leaves and get no children, even if their type node
            // enumerates some.
            if (!(_node is IBasicTypeNode))
            {
                foreach (ITypeNode childNode in _node)
                {
                    if (UpdateFrameUtils.IsNodeVisible(childNode))
                        AddChild(new UpdateFrameParametersVariableNode(Model, this, childNode, _bNewInterface));
                }
            }
        }

        
    }
}
