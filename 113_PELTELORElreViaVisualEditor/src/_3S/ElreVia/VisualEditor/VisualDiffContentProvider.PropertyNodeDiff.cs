using System;

using System.Text;
using System.Drawing.Imaging;

using System.Resources;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Objects;


namespace PELTELOR.ElreVia.VisualEditor {
  /// <summary>
  /// Diff node for one property of a visual element. It is built twice per element: once with bInit
  /// set, which records dynamic array sizes and referenced visualizations in the content provider,
  /// and once without it, which compares the two recorded sides.
  /// </summary>
  internal sealed class PropertyDiffNode : IconStringDiffNode, PELTELOR.ElreVia.ProjectCompare.IDiffGenericNodeWithAttribute {
    #region constructors and methods
    internal PropertyDiffNode(PELTELOR.ElreVia.ProjectCompare.IDiffGenericContentProviderBase provider, PELTELOR.ElreVia.ProjectCompare.IDiffGenericModificationsTable modificationsTable, PELTELOR.ElreVia.PropertyView.IPropertyViewNode3 node, PELTELOR.ElreVia.VisualObject.IVisualObject visualObject, PELTELOR.ElreVia.VisualElem.IVisualElem visualElem, string stElement, int iID, bool bInit, bool bLeft, bool bEmptyValue, ref int[] iIndexInParent)
      : base(provider, node.Item.Name, null) {
      VisualDiffContentProvider contentProvider = Provider as VisualDiffContentProvider;

      _node = node;
      _iID = iID;
      bool bNeedsConvertDynamicArray = false;

      // filter keyboard elements (because interactive keyboard changes always changes whole diagram and even text
      //  because of conditiona macros in interactive keyboard)
      // filter text IDs as well, they can change only programmatically, like languages keyboards
      if (node.Item.Tag != null && node.Item.Tag is string) {
        // These node kinds are skipped entirely, which leaves the node without children.
        // ContainsPropertyValueNode then reports false, so the parent drops it.
        if ((string)node.Item.Tag == (string)"KeyboardNode" || (string)node.Item.Tag == (string)"TextIdNode" || (string)node.Item.Tag == (string)"TooltipIdNode")
          return;
      }

      if (_node.Item.Tag != null && _node.Item.Tag is ITypeNode) {
        _typeNode = _node.Item.Tag as ITypeNode;
      }


      // The key is made from element, ID, position in the tree and property name, so that the left
      // and right passes meet on the same entry in the provider. Example: "Rect_5_0_1_Colors".
      string stElementName = stElement + "_" + iID + "_" + VisualDiffUtilities.GetIndexInParentString(ref iIndexInParent) + "_" + node.Item.Name;
      IDynamicArrayNode dynamicArrayNode = null;
      if (_node.Item.Tag != null && _node.Item.Tag is IDynamicArrayNode) {
        dynamicArrayNode = _node.Item.Tag as IDynamicArrayNode;
      } else if (_node.Item.Tag != null && _node.Item.Tag is IStructuredTypeNode) {
        IStructuredTypeNode st = _node.Item.Tag as IStructuredTypeNode;
        // A structure with exactly two children whose first child is a dynamic array is treated as
        // that dynamic array.
        if (st.ChildCount == 2 && st.GetChild(0) is IDynamicArrayNode) {
          dynamicArrayNode = st.GetChild(0) as IDynamicArrayNode;
        }
      }

      if (dynamicArrayNode != null) {
        // dynamic array found
        if (bInit) {
          // first init call for that object, this is the "left" -> just store the amount of elements
          int iAmountOfEntries = 0;
          object counterNodeValue = dynamicArrayNode.CounterNode.Value;
          if (counterNodeValue != null) {
            // Only byte, Int16 and Int32 counters are read; any other counter type counts as 0
            // entries.
            if (counterNodeValue.GetType() == typeof(byte)) {
              iAmountOfEntries = (byte)counterNodeValue;
            } else if (counterNodeValue.GetType() == typeof(Int16)) {
              iAmountOfEntries = (Int16)counterNodeValue;
            } else if (counterNodeValue.GetType() == typeof(Int32)) {
              iAmountOfEntries = (Int32)counterNodeValue;
            }
          }
          // The first call for a key records the left count, and a later call records the right
          // count under "_Right".
          if (!contentProvider.HasElementProperty(stElementName)) {
            contentProvider.AddElementProperty(stElementName, iAmountOfEntries); // set value for comparison with right
          } else { // otherwise it is "right"
            contentProvider.AddElementProperty(stElementName + "_Right", iAmountOfEntries);
          }
          
          if (dynamicArrayNode.ChildCount > 0 && dynamicArrayNode.GetChild(0) is IVisualizationNode) {
            for (int iIndex = 0; iIndex < dynamicArrayNode.ChildCount; iIndex++) {
              IVisualizationNode vizNode = dynamicArrayNode.GetChild(iIndex) as IVisualizationNode;
              if (vizNode != null) {
                contentProvider.AddElementProperty(stElementName + "ChildName" + iIndex + (bLeft ? "_Left" : "_Right"), vizNode.ReferencedVisualization);
                }
              }
            }
        } else { // second call -> check if dynamic array has changed during the process
          // Relies on the key having been recorded during the init pass. The cast fails if it is
          // missing or was cleared to null.
          int iFirstEntry = (int)contentProvider.GetElementProperty(stElementName);
          // Without a right count there is nothing to compare, so no conversion is requested.
          if (contentProvider.HasElementProperty(stElementName + "_Right")) { // only change if we know what is new
            int iSecondEntry = (int)contentProvider.GetElementProperty(stElementName + "_Right");
            if (iFirstEntry != iSecondEntry) {
              bNeedsConvertDynamicArray = true;
            } else  { 
              // not changed entrywise, check if a different visu was chosen
              if (dynamicArrayNode.ChildCount > 0 && dynamicArrayNode.GetChild(0) is IVisualizationNode) {
                for (int iIndex = 0; iIndex < dynamicArrayNode.ChildCount; iIndex++) {
                  string stValueLeft = contentProvider.GetElementProperty(stElementName + "ChildName" + iIndex + "_Left") as string;
                  string stValueRight = contentProvider.GetElementProperty(stElementName + "ChildName" + iIndex + "_Right") as string;
                  // Same count but a different referenced visualization at any index still counts
                  // as a change.
                  if (!String.Equals(stValueLeft, stValueRight)) {
                    bNeedsConvertDynamicArray = true;
                    }
                  }
                }
              }
          }
          if (bNeedsConvertDynamicArray) {
            // further check required to see if this differs really, if the difference matters at all
            //  or if it is explicitely done by the user

            // if any parent node has a critical node attribute, or if this is the frame or tabcontroller itself 
            ITypeNode richParent = dynamicArrayNode.Parent;
            // Changes under a critically attributed parent, or in a TabControl or Frame, are
            // marked critical.
            if ((richParent != null && contentProvider.HasCriticalNodeAttribute(richParent.Attributes)) || 
              visualElem.ElementName == "TabControl" || visualElem.ElementName == "Frame" ) {
              _bHasCriticalNodeAttribute = true;
            }
          }
        }
      }
      if (bInit && contentProvider != null) { // clear stored entry at end of iteration for "right" version
        // Clears the stored count at the end of the init pass, so the next pass for this key
        // starts as "left" again.
        contentProvider.AddElementProperty(stElementName, null);
      }

      if (node.ChildCount > 0) {
        // Children are sorted with PropertyNodeComparer, so the position indexes match between the
        // two passes.
        IEnumerable<IPropertyViewNode3> sortedEnumeration = new List<IPropertyViewNode3>();
        for (Int32 i = 0; i < node.ChildCount; ++i)
          (sortedEnumeration as List<IPropertyViewNode3>).Add(node.GetChild(i) as IPropertyViewNode3);
        (sortedEnumeration as List<IPropertyViewNode3>).Sort(new PropertyNodeComparer());

        Hashtable htConditionalNodesToDelete = new Hashtable();
        // do not compare conditional nodes if dynamic have been converted, since this
        //  could lead to problems if user selects new graphics in between
        if (!bNeedsConvertDynamicArray)
          VisualDiffUtilities.AddConditionalNodes(contentProvider, htConditionalNodesToDelete, (List<IPropertyViewNode3>)sortedEnumeration, stElementName, bInit, bLeft);

        VisualInputActionListDiffNode firstInputActionList = null;
        int iSubNodeCount = 0;
        // search for next index to use for the children, in each hierarchy, since levels might be jumped
        int iLevel;
        // Finds the first unused level, marked -1, below the root; children take their sibling
        // number at that level.
        for (iLevel = 1; iLevel < iIndexInParent.Length; iLevel++) {
          if (iIndexInParent[iLevel] == -1)
            break;
          }
        foreach (IPropertyViewNode3 subNode in sortedEnumeration) {
          VisualDiffUtilities.SetIndexInParent(ref iIndexInParent, iLevel, iSubNodeCount); // increased since root is always -1 now
          PropertyDiffNode child = new PropertyDiffNode(provider, modificationsTable, subNode, visualObject, visualElem, stElement, iID, bInit, bLeft, htConditionalNodesToDelete.ContainsKey(subNode), ref iIndexInParent);
          // Children holding no value node are dropped from the tree.
          if (ContainsPropertyValueNode(child)) {
            // if this is the second diff node, clear stored value as well
            if (bInit && contentProvider != null) { // clear stored entry at end of iteration for "right" version
              contentProvider.AddElementProperty(stElementName, null);
              }
            // treat inputAction lists separately in diff tree, since they contain triggers of different types
            //  several trigger nodes for the same input action must be children of the same input action list node
            //  and each input action list node contains inputactionnodes with the same NRO
            //  thus, merge all input action lists first, and then merge all the nodes into one list node
            if (child.ListNode != null) {
              if (firstInputActionList == null) {
                AddChild(child.ListNode);
                firstInputActionList = (VisualInputActionListDiffNode)child.ListNode;
              } else {
                // Every input action list is merged into the first one, so triggers of the same
                // action share one list node.
                firstInputActionList.AddChild(child.ListNode.ChildNodes[0]); // always contains a list node anyway
                }
              } else if(child.DynamicArrayNode != null) {
                IDiffGenericNode dynamicStringDiffNode = child.DynamicArrayNode as IDiffGenericNode;
                // A dynamic array node is shown only if its label differs from this node's label;
                // otherwise it is kept for later use by a frame.
                if (dynamicStringDiffNode.GetString() != GetString()) {
                  AddChild((IDiffGenericNode)child.DynamicArrayNode);
                } else
                  _dynamicArrayNode = child.DynamicArrayNode; // only store the node for possible adding to frame
              } else {
                AddChild(child); // there is no wrapping property node around input node lists, so add them directly
                }
              }
          iSubNodeCount++;
        }
      } else if (node.Item.DataObject != null && (!(node.Item.DataObject is String)) ||
        (node.Item.ObjectWrapper != null && node.Item.DataObject is String) ||
        (node.Item.DataObject is String && !String.IsNullOrEmpty((string)node.Item.DataObject)) ||
        (contentProvider != null && contentProvider.HasElementProperty(stElementName))) {
        // create modification node for leaf
        if (node.Item.DataObject is IVariableWithConversion) {
          // overwrite name to use for display
          this.Name = node.ParentNode.Item.Name + ", " + node.Item.Name;
          }
        PropertyValueNode pvn = new PropertyValueNode(provider, modificationsTable, visualObject, node, visualElem, iID, bInit, bEmptyValue);
        // Input action lists are handed up through ListNode instead of becoming a child here.
        if (pvn.ListNode != null) {
          _listNode = pvn.ListNode;
        } else {
          AddChild(pvn);
        }
        if(pvn.HasCriticalNodeAttribute)
          _bHasCriticalNodeAttribute = true;
      }

      if (bNeedsConvertDynamicArray) { // store node for use in modifiedtable
        // Created last, so it takes over the children already added to this node.
        _dynamicArrayNode = new DynamicArrayDiffNode(provider, modificationsTable, this, _node.Item.Name, visualElem);
      }
    }

    internal bool HasCriticalNodeAttribute {
      get { return _bHasCriticalNodeAttribute; }
    }

    internal int ID {
      get { return _iID; }
    }

    internal IPropertyViewNode3 PropertyViewNode {
      get { return _node; }
    }

    internal IDiffGenericListNode ListNode {
      get { return _listNode; }
    }

    internal IDiffGenericNodeWithSimpleValue DynamicArrayNode {
      get { return _dynamicArrayNode; }
    }

    /// <summary>
    /// Compares this diff node with another for equality (only for this node, not for the children).
    /// </summary>
    public override bool EqualsFlat(IDiffGenericNode other_) {
      PropertyDiffNode other = other_ as PropertyDiffNode;
      if(other == null)
        return false;
      return GetString() == other.GetString();
    }

    /// <summary>
    /// Recursive test for whether the subtree holds anything comparable: a list, a dynamic array,
    /// or a value node.
    /// </summary>
    public bool ContainsPropertyValueNode(PropertyDiffNode propertyDiffNode) {
      bool bContainsRelevantProperties = false;
      if (propertyDiffNode.ListNode != null) {
        return true;
      }
      if (propertyDiffNode.DynamicArrayNode != null) {
        return true;
      }
      foreach (IDiffGenericNode diffNode in propertyDiffNode.ChildNodes) {
        if (diffNode is PropertyDiffNode) {
          bContainsRelevantProperties |= ContainsPropertyValueNode(diffNode as PropertyDiffNode);
        } else if (diffNode is VisualInputActionListDiffNode) {
          bContainsRelevantProperties = true;
        } else if (diffNode is DynamicArrayDiffNode) {
          bContainsRelevantProperties = true;
        } else if (diffNode is PropertyValueNode) {
          bContainsRelevantProperties = true;
        }
      }
      return bContainsRelevantProperties;
    }

    public bool HasAttribute(string stAttribute) {
      if (_typeNode != null && _typeNode.Attributes != null) {
        return _typeNode.Attributes.HasAttribute(stAttribute);
      }
      return false;
    }
    #endregion

    #region data members
    private IPropertyViewNode3 _node;
    private ITypeNode _typeNode;
    private IDiffGenericListNode _listNode;
    private IDiffGenericNodeWithSimpleValue _dynamicArrayNode;
    private int _iID;
    private bool _bHasCriticalNodeAttribute;
    #endregion
  }

}
