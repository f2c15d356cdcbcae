/*
 * Edits a cell that holds group access rights by opening a modal dialog from BeginEdit, instead of
 * returning an in-place control. BeginEdit passes the cell's current list and the parent Guid to
 * InputForAccessRightsDialog, which merges them with the configured user groups. The dialog opens
 * only when a user management is configured, and on OK its result is written straight to the model
 * node. BeginEdit always returns null, so AcceptEdit has no control to read and returns null.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualObject;
using System.Windows.Forms.Design;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.PropertyView
{
   public class AccessRightsEditor : ITreeTableViewEditor
   {
      Guid _parentGuid;
      public AccessRightsEditor(Guid ParentGuid)
      {
         _parentGuid = ParentGuid;
      }

      #region PropertyViewEditor Members

      public object AcceptEdit(TreeTableViewNode node, Control control)
      {
         return null;
      }

      public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
      {

         if (node == null)
            throw new ArgumentNullException("node");

         TreeTableView view;
         if ((view = node.View) == null)
            throw new ArgumentException("The node is not associated with a view.");

         NodeIndexCellData data = new NodeIndexCellData(node, nColumnIndex);

         if (data != null)
         {
            ArrayList nodeData = new ArrayList();
            // The cell value must be an ArrayList; any other type throws InvalidCastException at
            // this cast.
            nodeData = (ArrayList)node.CellValues[nColumnIndex];
            InputForAccessRightsDialog ifard = new InputForAccessRightsDialog(nodeData, _parentGuid, true);
            ArrayList entries = ifard.GetEntriesForPropertyDialog();

            if (!ifard.NoUserMgmtConfigured)
            {
               AccessRightsDialog dialog = new AccessRightsDialog(entries, ifard.ShowErrorProvider, OptionsHelperAccessRights.UseGroupHierarchy);

               ITreeTableNode modelNode;

               if ((modelNode = view.GetModelNode(data.Node)) == null)
                  throw new ArgumentException("The node is not associated to a model node.");

               // The cell's edit state is closed before the modal dialog opens, because the result
               // reaches the cell through modelNode.SetValue, not through AcceptEdit.
               data.Node.EndEdit(data.ColumnIndex, true);
               if (dialog.ShowDialog(view) == DialogResult.OK)
               {
                  // When the dialog asks for defaults, an empty list is stored.
                  // InputForAccessRightsDialog only merges stored entries when the list Count is
                  // above 0, so the next edit starts from the default rights.
                  if (!dialog.SetNodeToDefault())
                  {
                     modelNode.SetValue(data.ColumnIndex, dialog.GroupsAndRights);
                  }
                  else
                  {
                     ArrayList retList = new ArrayList();
                     modelNode.SetValue(data.ColumnIndex, retList);
                  }
               }
            }
         }


         return null;
      }

      public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
      {
         return true;
      }

      #endregion
   }
}
