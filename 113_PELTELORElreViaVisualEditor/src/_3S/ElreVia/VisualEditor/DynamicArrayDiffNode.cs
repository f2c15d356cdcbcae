using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using System.Diagnostics;


using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.UndoManagement;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor;

using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualEditor {
  // container for the element that the value represents together with the value
  // maybe obsolete with changes in visualization, but might help again in future support of 
  //  other dynamic structures
  internal sealed class ValueAndElement {

    /// <summary>
    /// Used when the element is a frame, so the frame's visualizations travel with the dynamic
    /// array value.
    /// </summary>
    object _value;

    IVisualElem _element;

    internal ValueAndElement(object value, IVisualElem element) {
      _value = value;
      _element = element;
    }

    public object Value {
      get { return _value; }
    }

    public IVisualElem Element {
      get { return _element; }
    }
  }

  /* *
  * This class represents a dynamic node contained in the visualization, that
  * was NOT foudn in the opposing (usually version controlled) visualization
  * It can contain subnodes, that will be transferred into the dynamic node, however
  * anything above the dynamic node (e.g. a frame node) is still checked for equality
  * */
  internal sealed class DynamicArrayDiffNode : VisualDiffNodeBase, IDiffVisualNodeWithSimpleValue, IDiffGenericNodeWithSimpleValue, IDiffGenericNodeOpposeDespiteChanges {
    #region constructors and methods
    /// <summary>
    /// A dynamic array that differs between the two versions is replaced as a whole. It takes over
    /// the reference node's children.
    /// </summary>
    internal DynamicArrayDiffNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, PropertyDiffNode reference, string @string, IVisualElem visualElem) : base(provider) {
      _reference = reference;
      _modificationsTable = modificationsTable;
      _value = reference.PropertyViewNode.Item.Tag;
      _string = @string;
      _visualElem = visualElem;
      if (visualElem.FrameInformation != null) {
        // element is a frame => need to turn off visualization stored in the frameobject
        // this visualization will always be shown in the diff, but should not, if the dynamic
        // array has been changed. Therefore, the visualization is held in the value
        _value = new ValueAndElement(_value, visualElem);
      }
      foreach(IDiffGenericNode n in _reference.ChildNodes) {
        AddChild(n);
      }
    }

    /// <summary>
    /// Collects the leaves depth first; a basic type node is a leaf and is not searched further.
    /// </summary>
    private void GetAllBasicTypeNodes(ITypeNode parent, ref List<IBasicTypeNode> basicTypeNodes) {
      if (parent is IBasicTypeNode) {
        basicTypeNodes.Add(parent as IBasicTypeNode);
        return;
      }
      for (int iIndex = 0; iIndex < parent.ChildCount; iIndex++) {
        GetAllBasicTypeNodes(parent.GetChild(iIndex), ref basicTypeNodes);
      }
    }

    public void AssignValue(IObject modifiableObject, Object value) {
      AssignValue(modifiableObject, value, true);
    }

    public object Value {
      get { return _value; }
    }

    /// <summary>
    /// Compares this diff node with another for equality (only for this node, not for the children).
    /// </summary>
    public override bool EqualsFlat(IDiffGenericNode other_) {
      // Always unequal, so a converted dynamic array always shows as a difference.
      return false;
    }

    public override string GetString() {
      return _string;
    }

    /// <summary>
    /// Resizes the element's dynamic array to the size of the accepted array, then copies every
    /// leaf value by its complete path. The length is adjusted before copying, so the indexed
    /// members exist.
    /// </summary>
    public void AssignValue(IObject modifiableObject, Object valueIn, bool bUseGivenValue) {
      IVisualObject visObj = modifiableObject as IVisualObject;
      Debug.Assert(visObj != null, "vo != null");

      // find element that contains the dynamic arary
      IVisualElem element = Utilities.FindElementById(_reference.ID, visObj.VisualElemList);
      IDynamicArrayNode modArrayNode = null;
      ValueAndElement valueAndElem = valueIn as ValueAndElement;
      object value = valueIn;
      if (valueAndElem != null)
        value = valueAndElem.Value;
      if (value != null && value is IDynamicArrayNode) {
        modArrayNode = value as IDynamicArrayNode;
      } else if (value != null && value is IStructuredTypeNode) {
        IStructuredTypeNode st = value as IStructuredTypeNode;
        if (st.ChildCount == 2 && st.GetChild(0) is IDynamicArrayNode) {
          modArrayNode = st.GetChild(0) as IDynamicArrayNode;
        }
      }
      // find element's counter node to which (#amount of variables + counter) we later read in the values from this modified node 
      // this must be matched with the counter registered in the VIsualElemMemberProvider 
      //  as a prototype (at the member "DYN"), since this will be used as prototype 
      //  for the number of variables with values later created
      string modArrayNodePath = modArrayNode.CompletePath;
      // Strips the last path segment to reach the structure that holds the counter. Example:
      // "A.DYN.arr" becomes "A.DYN".
      modArrayNodePath = modArrayNodePath.Remove(modArrayNodePath.LastIndexOf('.'));
      IVisualElemMember counterNode = element.GetVisualElemMember(modArrayNodePath);
      if(counterNode == null && element is IVisualElemMemberProvider) {
        // if element is no longer existant, recreate it to avoid exception
        if (this._reference.PropertyViewNode.Item.Tag as ITypeNode != null &&
          (this._reference.PropertyViewNode.Item.Tag as ITypeNode).Parent is IStructuredTypeNode) {
          counterNode = (element as IVisualElemMemberProvider).GetVisualElemMember(modArrayNodePath,
            true, (this._reference.PropertyViewNode.Item.Tag as ITypeNode).Parent as IStructuredTypeNode);
        }
      }
      Debug.Assert(counterNode != null);

      if (element.FrameInformation != null && element.FrameInformation is IVisualFrameInfo5) {
        // if a frane changed in the dynamic array node change the visualizations it contains as well
        // NOTE: only those visualizations must change, since other indices might be unchanged
        // therefore, this must be individually at the case of each single array index, since the
        // "visualization for i-th value has changed"
        if (valueAndElem != null)
          ((IVisualFrameInfo5)element.FrameInformation).OnlySetContainedVisualizations(valueAndElem.Element.FrameInformation.ContainedVisualizations);
      }

      ITypeNode parentNode = null;
      if (counterNode != null && counterNode.Value != null && counterNode.Value is ITypeNode) {
        parentNode = (ITypeNode)counterNode.Value;
      }
      Debug.Assert(parentNode != null);

      // find number of entries to be created (dyn array dim inside will be filled with this value)
      IDynamicArrayNode dynamicArrayNode = parentNode.GetChild(0) as IDynamicArrayNode;
      // adjust amount of dynamic array entries now, save new values with modified graphics
      //  (regao graphics have only been replaced to show the correctly modified graphics)
      int iLength;
      if (dynamicArrayNode.ChildCount < modArrayNode.ChildCount) {
        for (iLength = dynamicArrayNode.ChildCount; iLength < modArrayNode.ChildCount; iLength++) {
          dynamicArrayNode.AddChildren(1);
          }
      } else if (dynamicArrayNode.ChildCount > modArrayNode.ChildCount) {
        for (iLength = dynamicArrayNode.ChildCount; iLength > modArrayNode.ChildCount; iLength--) {
          // Removal always takes the last index, because ChildCount shrinks after each call.
          dynamicArrayNode.RemoveChild(dynamicArrayNode.ChildCount - 1); // child count is adjusted, thus everytime the last index
          }
        }

      // loop through the modified node and copy over the values
      for (int iIndex = 0; iIndex < modArrayNode.ChildCount; iIndex++) {
        ITypeNode structOrArrayNode = modArrayNode.GetChild(iIndex);

        List<IBasicTypeNode> basicNodes = new List<IBasicTypeNode>();
        GetAllBasicTypeNodes(structOrArrayNode, ref basicNodes);
        
        foreach(IBasicTypeNode node in basicNodes) {
          string stIndexedPath = node.CompletePath;
          IVisualElemMember member = element.GetVisualElemMember(stIndexedPath);
          // Missing members are created with the value instead of being assigned.
          if (member != null) {
            member.Value = node.Value;
          } else if (element is IVisualElemMemberProvider) {
            // if element is no longer existant, recreate it to avoid exception
            member = (element as IVisualElemMemberProvider).GetVisualElemMember(stIndexedPath,
              true, node.Value);
          }
        }
      }
    }
    #endregion
    #region data members
    PropertyDiffNode _reference;
    object _value;
    IVisualElem _visualElem;
    string _string;
    private readonly IDiffGenericModificationsTable _modificationsTable;
    #endregion
  }

}
