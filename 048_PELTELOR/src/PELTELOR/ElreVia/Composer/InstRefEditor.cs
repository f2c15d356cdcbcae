/*
 * Lists the instance-reference declarations of a module instance's metadata in a four-column tree
 * table and lets the user type the referenced instance into the third column. Reload rebuilds one
 * flat RefNode per declaration that lacks the Hide modifier. Each node keeps the getter delegate
 * and asks it for the instance object on every read, so the view follows the object rather than a
 * cached copy. Edits go through RefNode.SetValue, which writes to the object and raises a change
 * event for that row. Auto-mapped references are drawn gray and need a yes/no confirmation before
 * editing, and the factory offers the editor only when references are declared.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Composer
{
     public partial class InstRefEditor : UserControl, IModuleInstanceSubeditor
     {
          public InstRefEditor()
          {
               InitializeComponent();
               // Stays null until the first Reload; Select and GetSelection work on the view alone
               // and do not need it.
               m_getObj = null;

               // Columns are added in the order RefNode.GetValue indexes them: 0 name, 1 type, 2
               // instance, 3 description. Only the instance column is passed true as the last
               // argument, which matches RefNode.IsEditable accepting only index 2. One shared
               // renderer and node editor serve all four columns.
               m_model = new DefaultTreeTableModel();
               m_model.AddColumn(
                    Strings.SubEd_InstRef_Col_Name, HorizontalAlignment.Left,
                    InstRefRenderer.Singleton, InstRefNodeEditor.Singleton, false);
               m_model.AddColumn(
                    Strings.SubEd_InstRef_Col_Type, HorizontalAlignment.Left,
                    InstRefRenderer.Singleton, InstRefNodeEditor.Singleton, false);
               m_model.AddColumn(
                    Strings.SubEd_InstRef_Col_Instance, HorizontalAlignment.Right,
                    InstRefRenderer.Singleton, InstRefNodeEditor.Singleton, true);
               m_model.AddColumn(
                    Strings.SubEd_InstRef_Col_Desc, HorizontalAlignment.Left,
                    InstRefRenderer.Singleton, InstRefNodeEditor.Singleton, false);
               m_ttv.Model = m_model;

               // Runs while the model is still empty; Reload repeats it once rows exist.
               AdjustColumnWidth();
          }

          private GetModuleInstanceObj m_getObj;
          private DefaultTreeTableModel m_model;

          public void Reload(
               GetModuleInstanceObj getObj,
               GetToplevelInstances getToplevel)
          {
               // The same delegate is handed to every RefNode, which calls it afresh for each read
               // or write.
               m_getObj = getObj;

               IModuleInstanceObject mio = m_getObj(false);

               // Rows are recreated rather than updated, so the old ones must go first or rows
               // from a previous instance would remain.
               m_model.ClearRootNodes();

               IModule md = mio.MetaData;
               foreach (IModuleInstRefDecl rid in md.InstanceRefs)
               {
                    // Only the Hide check uses the IModuleInstRefDecl2 view; the node keeps the
                    // original declaration.
                    IModuleInstRefDecl2 riod = rid as IModuleInstRefDecl2;
                    if (riod.Modifiers.HasModifier("Hide"))
                         continue;
                    RefNode rn = new RefNode(m_model, rid, getObj);
                    m_model.AddRootNode(rn);
               }

               AdjustColumnWidth();
          }

          #region IModuleInstanceSubeditor

          public Control Control
          {
               get { return this; }
          }

          public bool CanExecuteStandardCommand(Guid commandGuid)
          {
               return false;
          }

          public void ExecuteStandardCommand(Guid commandGuid)
          {
               throw new InvalidOperationException("");
          }

          public void Select(uint uiPosition, int nLength)
          {
               // The position is used directly as a row index, and the Name column (0) is
               // selected; nLength is ignored.
               ParamEditor.SelectTTVRowCol(m_ttv, (int)uiPosition, 0 /* Name column */);
          }

          public void GetSelection(
               out uint uiPosition,
               out int nLength)
          {
               // Selection is per row, not per character range, so the length is always 0.
               nLength = 0;
               SelectedTreeTableViewNodeCollection selectedNodes = m_ttv.SelectedNodes;
               // With no rows or several rows selected there is no single position, so 0 is
               // reported, which is the same as the first row's position.
               if (selectedNodes.Count != 1)
               {
                    uiPosition = 0;
                    return;
               }
               TreeTableViewNode tn = selectedNodes[0];
               // The view row index becomes the position, and Select takes it back as a row index.
               uiPosition = (uint)tn.Index;
          }

          #endregion

          private void AdjustColumnWidth()
          {
               for (int i = 0; i != m_model.ColumnCount; i++)
                    m_ttv.AdjustColumnWidth(i, true);
          }

          /// <summary>
          /// Wired to this control's Validated event in InitializeComponent. When validation
          /// completes after focus leaves, a cell still in edit mode is closed with EndEdit(column,
          /// false), so no open text box is left behind.
          /// </summary>
          private void m_ttv_OnValidated(object sender, EventArgs e)
          {
               int nColumnIndex;
               TreeTableViewNode node = m_ttv.GetFocusedNode(out nColumnIndex);
               if (node != null && node.IsEditing(nColumnIndex))
                    node.EndEdit(nColumnIndex, false);
          }
     }

     internal class InstRefNodeEditor : TextBoxTreeTableViewEditor
     {
          public InstRefNodeEditor()
          {
          }

          /// <summary>
          /// One shared instance, used by InstRefEditor for all four columns.
          /// </summary>
          public static InstRefNodeEditor Singleton = new InstRefNodeEditor();

          /// <summary>
          /// Before handing off to the text-box editor, asks for confirmation when the row's
          /// current reference is an InstRefAutoMapping. Rows of any other node type, and rows that
          /// are not auto-mapped, start editing without a prompt.
          /// </summary>
          public override Control BeginEdit(
               TreeTableViewNode node,
               int nColumnIndex,
               char cImmediate,
               ref bool bEditComplete)
          {
               ITreeTableNode ttn = node.View.GetModelNode(node);
               if (ttn is RefNode)
               {
                    IModuleInstRef mri = (ttn as RefNode).CurrentInstance();
                    if (mri is InstRefAutoMapping)
                    {
                         // Yes is the default answer; any other result returns null so no edit
                         // control is opened, and bEditComplete is left unchanged.
                         if (SystemInstances.Engine.MessageService.Prompt(Strings.DevGen_InstRefDialog_Prompt,
                              PromptChoice.YesNo, PromptResult.Yes) != PromptResult.Yes)
                         {
                              return null;
                         }
                    }
               }
               return base.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
          }
     }

     internal class InstRefRenderer : LabelTreeTableViewRenderer
     {
          public InstRefRenderer() : base(false)
          {
          }

          public static InstRefRenderer Singleton = new InstRefRenderer();

          /// <summary>
          /// Auto-mapped rows draw every column in gray; all other rows use the base class's brush.
          /// </summary>
          protected override Brush GetForeColorBrush(
               TreeTableViewNode node,
               int nColumnIndex)
          {
               ITreeTableNode ttn = node.View.GetModelNode(node);
               if (ttn is RefNode)
               {
                    IModuleInstRef mri = (ttn as RefNode).CurrentInstance();
                    if (mri is InstRefAutoMapping)
                         return new SolidBrush(Color.Gray);
               }
               return base.GetForeColorBrush(node, nColumnIndex);
          }
     }

     /// <summary>
     /// Flat model row for one instance-reference declaration. It has no children, its parent is
     /// the model sentinel, and it stores only the declaration and the getter, fetching the
     /// instance object on each call.
     /// </summary>
     internal class RefNode : ITreeTableNode
     {
          public RefNode(
               ITreeTableModel model,
               IModuleInstRefDecl rid,
               GetModuleInstanceObj getObj)
          {
               m_model = model;
               m_rid = rid;
               m_getObj = getObj;
          }

          #region ITreeTableNode Members

          public int ChildCount
          {
               get { return 0; }
          }

          public ITreeTableNode GetChild(int nIndex)
          {
               return null;
          }

          /// <summary>
          /// Always -1 because the node has no children; SetValue asks the parent, not this node,
          /// for the row index.
          /// </summary>
          public int GetIndex(ITreeTableNode node)
          {
               return -1;
          }

          public object GetValue(int nColumnIndex)
          {
               switch (nColumnIndex)
               {
                    // The name gets " (AUTO)" appended when the instance's matching reference is
                    // an InstRefAutoMapping; for example, id Drv with an automatic mapping shows
                    // "Drv (AUTO)".
                    case 0: return m_rid.Id
                         + (Find(m_getObj(false)) is InstRefAutoMapping ? " (AUTO)" : "" );
                    case 1: return m_rid.Type.GetQualifiedName(
                         Common.PrimaryProject().Handle, Guid.Empty);
                    case 2: return CurrentInstanceString();
                    case 3: return m_rid.Description;
               }
               return null;
          }

          /// <summary>
          /// Shows only the first of the reference's instances. No matching reference, an empty
          /// instance list, or an InvalidObjectGuidException from the getter all give an empty
          /// string.
          /// </summary>
          public string CurrentInstanceString()
          {
               try
               {
                    IModuleInstanceObject mio = m_getObj(false);
                    IModuleInstRef ri = Find(mio);
                    return ri == null || ri.Instances.Count == 0 ? "" : ri.Instances[0];
               }
               catch (InvalidObjectGuidException)
               {
                    return "";
               }
          }

          /// <summary>
          /// Returns null when no reference matches or the getter throws
          /// InvalidObjectGuidException; the renderer and node editor test the result with "is",
          /// which is false for null.
          /// </summary>
          public IModuleInstRef CurrentInstance()
          {
               try
               {
                    IModuleInstanceObject mio = m_getObj(false);
                    IModuleInstRef ri = Find(mio);
                    return ri;
               }
               catch (InvalidObjectGuidException)
               {
                    return null;
               }
          }

          /// <summary>
          /// Matches the reference's DeclId against the declaration Id without regard to case, so
          /// Drv and DRV match; callers check the result for null.
          /// </summary>
          private IModuleInstRef Find(IModuleInstanceObject mio)
          {
               return Fun.Find(
                    (IModuleInstRef ri) => { return GenH.StrEqCI(ri.DeclId, m_rid.Id); },
                    mio.InstReferences);
          }

          public bool HasChildren
          {
               get { return false; }
          }

          /// <summary>
          /// Only column 2, the referenced instance, accepts edits.
          /// </summary>
          public bool IsEditable(int nColumnIndex)
          {
               return nColumnIndex == 2;
          }

          public ITreeTableNode Parent
          {
               get { return m_model.Sentinel; }
          }

          public void SetValue(int nColumnIndex, object value)
          {
               // After writing, a Changed event is raised for this row, whose index is found by
               // asking the sentinel parent, so the view redraws that row only.
               if (nColumnIndex == 2)
               {
                    this.WriteValue(value);
                    TreeTableModelEventArgs ea = new TreeTableModelEventArgs(
                         this.Parent,
                         this.Parent.GetIndex(this),
                         this);
                    m_model.RaiseChanged(ea);
               }
               else
                    throw new InvalidOperationException("Column is not writable");
          }

          public void SwapChildren(int nIndex1, int nIndex2)
          {
          }

          #endregion

          /// <summary>
          /// Requests the object with true before writing, and expects the editor to deliver a
          /// string. Empty text removes the reference only when one exists for this declaration;
          /// empty text with no existing reference does nothing. Non-empty text sets a reference
          /// holding just that one symbol, so Motor1 becomes a one-element tuple.
          /// </summary>
          private void WriteValue(object newValue)
          {
               IModuleInstanceObject mio = m_getObj(true);
               string newSymbol = (string)newValue;

               if ((newSymbol == "") &&
                    Fun.Exists(mio.InstReferences, (IModuleInstRef mri) => { return GenH.StrEqCI(mri.DeclId, m_rid.Id); }))
               {
                    mio.RemoveReferencedInstances(m_rid.Id);
               }
               else if (newSymbol != "")
                    mio.SetReferencedInstances(
                         new ModuleInstRef(m_rid.Id,
                              Fun.Tuple(newSymbol)));
          }

          private ITreeTableModel m_model;
          private IModuleInstRefDecl m_rid;
          private GetModuleInstanceObj m_getObj;
     }

     internal class InstRefEditorFactory : IModuleInstanceSubeditorFactory
     {
          public InstRefEditorFactory()
          {
          }

          #region IModuleInstanceSubeditorFactory Members

          /// <summary>
          /// Static so the Guid can be read without a factory instance; SubeditorGuid returns the
          /// same value.
          /// </summary>
          public static Guid TheGuid
          {
               get { return new Guid("{F420CDCF-6486-4a6a-B967-675DDC24D89A}"); }
          }

          public Guid SubeditorGuid
          {
               get { return TheGuid; }
          }

          public string GetDisplayName(IModuleInstanceObject mio)
          {
               return Strings.SubEd_InstRef_DisplayName;
          }

          public bool IsVisible(IModuleInstanceObject mio)
          {
               IModule md = mio.MetaData;
               // Hidden only when metadata is missing or declares no references; if every
               // declaration carries Hide, the editor is still visible but has zero rows.
               return md != null && md.InstanceRefs.Count != 0;
          }

          public IModuleInstanceSubeditor Create()
          {
               return new InstRefEditor();
          }

          public string GetPositionText(
               IModuleInstanceObject mio,
               UInt32 uiPosition)
          {
               string sDefText = Strings.SubEd_InstRef_DisplayName;
               IModule md = mio.MetaData;
               // Positions at or beyond the declaration count fall back to the plain display name.
               // For example, with 3 declarations, position 3 gives the default text, while
               // position 1 formats the Id of the second declaration.
               if (md == null || md.InstanceRefs.Count <= uiPosition)
                    return sDefText;
               IModuleInstRefDecl ri = md.InstanceRefs.Nth((int)uiPosition);
               return String.Format(Strings.SubEd_InstRef_PositionText_1, ri.Id);
          }

          public int ComparePositions(
               UInt32 uiPosition1,
               UInt32 uiPosition2)
          {
               return uiPosition1.CompareTo(uiPosition2);
          }

          #endregion
     }
}
