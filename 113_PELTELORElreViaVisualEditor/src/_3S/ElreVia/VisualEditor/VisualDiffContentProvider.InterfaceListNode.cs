/*
 * Rebuilds a visual object's interface text from the diff tree's list of interface members,
 * applying accepted insertions and deletions. InsertAndDeleteFromList walks the child
 * InterfaceValueNodes in order and uses their VirtualIndex to place each insertion between
 * neighbouring members. Deleted members are left out, insertions past the last member are
 * appended, and the lines are joined with newlines. Afterwards the provider is flagged so it knows
 * the interface list was applied.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using System.Diagnostics;
using System.Text;


using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.UndoManagement;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor;

using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.VisualEditor {
  /// <summary>
  /// A IDiffGenericListNode representing the list of interface members of a VisualObject.
  /// </summary>
  internal sealed class InterfaceListNode : IconStringDiffNode, IDiffGenericListNode {

    internal InterfaceListNode(IDiffGenericContentProviderBase provider, string @string, Icon icon) : base(provider, @string, icon) {}

    /// <summary>
    /// Always true, so two interface list headers always match and differences appear only among
    /// their member nodes.
    /// </summary>
    public override bool EqualsFlat(IDiffGenericNode other) {
      return true;
    }

    public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions) {
      IVisualObject visualObject = obj as IVisualObject;
      Debug.Assert(visualObject != null, "visualObject != null");

      ITextDocument interfaceDocument = visualObject.Interface;
      StringBuilder sb = new StringBuilder(200);
      // Holds the previous member's virtual index; starting at -1 lets an insertion at index 0 go
      // before the first member. Example: members at 0 and 2 with an insertion at 1 give the lines
      // member0, insertion, member2.
      int index = -1;
      bool deleted;

      foreach(InterfaceValueNode member in ChildNodes) {
        deleted = false;
        // Deletions are matched by VirtualIndex, not by node reference.
        if(deletions != null) {
          foreach(InterfaceValueNode del in deletions)
            if(member.VirtualIndex == del.VirtualIndex)
              deleted = true;
        }
        if(insertions != null) {
          foreach(InterfaceValueNode insertion in insertions)
            if(index < insertion.VirtualIndex && insertion.VirtualIndex < member.VirtualIndex)
              sb.Append(Convert.ToString(insertion.Value) + '\n');
        }
        if(!deleted)
          sb.Append(Convert.ToString(member.Value) + '\n');
        // The index advances even for a deleted member, so insertions after it still land in the
        // right place.
        index = member.VirtualIndex;
      }
      // Insertions beyond the last member are appended here; with no children the index is still
      // -1, so every insertion with a non-negative index ends up here.
      if(insertions != null) {
        foreach(InterfaceValueNode insertion in insertions)
          if(index < insertion.VirtualIndex)
            sb.Append(Convert.ToString(insertion.Value) + '\n');
      }
      string text = sb.ToString();
      // TrimEnd removes every trailing newline, not just the final separator.
      interfaceDocument.Text = text.TrimEnd('\n');
      // The flag is set only when the provider is a VisualDiffContentProvider.
      if(Provider is VisualDiffContentProvider) {
        ((VisualDiffContentProvider)Provider).InterfaceListNodeCalled = true;
      }
    }
  }
}
