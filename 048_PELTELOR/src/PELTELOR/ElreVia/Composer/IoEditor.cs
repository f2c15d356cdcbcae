/*
 * Shows a module instance's I/O declarations in a six-column table and lets the user change each
 * declaration's mapping in the last column. Reload builds one IoNode per declaration not marked
 * Hide, giving it the instance and top-level getters, the module repository and RaiseAllChanged.
 * IoNode reads direction, name, description, type, address and connection from the declaration and
 * from the instance's current mapping on every GetValue call. Writing the mapping column goes
 * through ChangeIOHelpers.ChangeMapping and then RaiseAllChanged, which refreshes every row, not
 * just the edited one.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Composer
{
     [AssociatedOnlineHelpTopic("core.ApplicationComposer.Editor.chm::/ac_IO.htm")]
     internal partial class IoEditor : UserControl, IModuleInstanceSubeditor
     {
          public IoEditor()
          {
               InitializeComponent();
               m_getObj = null;
               m_model = new DefaultTreeTableModel();

               // Column order matches IoNode.GetValue: 0 direction, 1 name, 2 description, 3 type,
               // 4 address, 5 mapping. Only the mapping column uses the connection renderer and
               // editor and is passed true, which matches IoNode.IsEditable accepting only index
               // 5.
               m_model.AddColumn(Strings.SubEd_Io_Col_InOut, HorizontalAlignment.Left,
                    IoRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
               m_model.AddColumn(Strings.SubEd_Io_Col_Name, HorizontalAlignment.Left,
                    IoRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
               m_model.AddColumn(Strings.SubEd_Io_Col_Desc, HorizontalAlignment.Left,
                    IoRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
               m_model.AddColumn(Strings.SubEd_Io_Col_Type, HorizontalAlignment.Right,
                    IoRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
               m_model.AddColumn(Strings.SubEd_Io_Col_Address, HorizontalAlignment.Right,
                    IoRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
               m_model.AddColumn(Strings.SubEd_Io_Col_Mapping, HorizontalAlignment.Right,
                    IoConnectionRenderer.Singleton, IoConnectionEditor.Singleton, true);

               m_ttv.Model = m_model;
               // Runs on the empty model here; Reload repeats it after rows are added.
               AdjustColumnWidth();
          }

          public System.Windows.Forms.Control Control
          {
               get { return this; }
          }

          private GetModuleInstanceObj m_getObj;
          private DefaultTreeTableModel m_model;

          #region Edit

          public void Reload(
               GetModuleInstanceObj getObj,
               GetToplevelInstances getToplevel)
          {
               m_getObj = getObj;
               // Read with false only to reach the metadata; each node receives the delegate
               // itself, not this object.
               IModuleInstanceObject mio = m_getObj(false);
               m_model.ClearRootNodes();

               IModule md = mio.MetaData;
               foreach (IModuleIoDecl iod in md.Ios)
               {
                    IModuleIoDecl2 iod2 = iod as IModuleIoDecl2;
                    // Declarations marked Hide get no row.
                    if (iod2.Modifiers.HasModifier("Hide"))
                         continue;

                    // RaiseAllChanged is passed as a callback so a node can have every row redrawn
                    // after it changes a mapping.
                    IoNode ion = new IoNode(
                         m_model, iod, getObj, getToplevel,
                         ModuleRepository.Singleton,
                         RaiseAllChanged);
                    m_model.AddRootNode(ion);
               }

               AdjustColumnWidth();
          }

          /// <summary>
          /// Raises one Changed event per root row, with indexes 0 to ChildCount-1; with 4 rows,
          /// events go out for 0, 1, 2 and 3. The row count is read once, before the loop.
          /// </summary>
          private void RaiseAllChanged()
          {
               ITreeTableNode sentinel = m_model.Sentinel;
               for (int i = sentinel.ChildCount, j = 0; j != i; j++)
               {
                    TreeTableModelEventArgs ea = new TreeTableModelEventArgs(
                         sentinel, j, sentinel.GetChild(j));
                    m_model.RaiseChanged(ea);
               }
          }

          #endregion

          #region IModuleInstanceSubeditor

          public bool CanExecuteStandardCommand(Guid gdCommand)
          {
               return false;
          }

          public void ExecuteStandardCommand(Guid gdCommand)
          {
               throw new InvalidOperationException("");
          }

          public void Select(uint uiPosition, int nLength)
          {
               // Selects the row at that position in the Mapping column (5); nLength is ignored.
               ParamEditor.SelectTTVRowCol(m_ttv, (int)uiPosition, 5 /* Mapping column */);
          }

          public void GetSelection(
               out uint uiPosition,
               out int nLength)
          {
               nLength = 0;
               SelectedTreeTableViewNodeCollection selectedNodes = m_ttv.SelectedNodes;
               // With no rows or several rows selected, 0 is reported, which is the same as the
               // first row's position.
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
     }

     /// <summary>
     /// Flat model row for one I/O declaration. It keeps only the declaration, the getters, the
     /// repository and the refresh callback, and looks the mapping up again from the instance
     /// object on every read.
     /// </summary>
     internal class IoNode : ITreeTableNode
     {
          private ITreeTableModel m_model;
          private IModuleIoDecl m_iod;
          private GetModuleInstanceObj m_getObj;
          private GetToplevelInstances m_getToplevel;
          private IModuleRepository m_mrep;
          private Proc0 m_raiseAllChanged;

          public IoNode(
               ITreeTableModel model,
               IModuleIoDecl iod,
               GetModuleInstanceObj getObj,
               GetToplevelInstances getToplevel,
               IModuleRepository mrep,
               Proc0 raiseAllChanged)
          {
               m_model = model;
               m_iod = iod;
               m_getObj = getObj;
               m_getToplevel = getToplevel;
               m_mrep = mrep;
               m_raiseAllChanged = raiseAllChanged;
          }

          public IModuleIoDecl Decl
          {
               get { return m_iod; }
          }

          /// <summary>
          /// When no mapping is found, a new IoMissingConnection is returned instead of null, so
          /// the mapping column always has a value to render.
          /// </summary>
          public IIoConnection Connection
          {
               get
               {
                    IIoMapping im = this.Mapping;
                    if (im == null)
                         return new IoMissingConnection();
                    return im.Connection;
               }
          }

          public IIoMapping Mapping
          {
               // Looked up anew on each access from the object the getter currently returns.
               get { return ChangeIOHelpers.FindMapping(m_getObj(false), m_iod); }
          }

          public IModuleInstanceObject GetModuleInstance()
          {
               return m_getObj(false);
          }

          public IModuleRepository Repository
          {
               get { return m_mrep; }
          }

          public GetToplevelInstances GetToplevel
          {
               get { return m_getToplevel; }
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

          public int GetIndex(ITreeTableNode node)
          {
               return -1;
          }

          public object GetValue(int nColumnIndex)
          {
               switch (nColumnIndex)
               {
                    // The direction enum's name gets " (AUTO)" appended when the current mapping
                    // is an IoAutoMapping.
                    case 0: return m_iod.Dir.ToString() +
                         (this.Mapping is IoAutoMapping ? " (AUTO)" : "");
                    case 1: return m_iod.DisplayName;
                    case 2: return m_iod.Description;
                    case 3: return m_iod.Type;
                    case 4: return this.CurrentAddress();
                    case 5: return this.Connection;
               }
               return null;
          }

          /// <summary>
          /// An address is shown only when a channel link is found; otherwise the cell shows "-".
          /// </summary>
          private string CurrentAddress()
          {
               IoChannelLink icl = this.GetChannelLink(m_getObj(false));
               if (icl != null)
                    return icl.DataElement.IoMapping.IecAddress;
               return "-";
          }

          private IoChannelLink GetChannelLink(IModuleInstanceObject mio)
          {
               IIoMapping im = ChangeIOHelpers.FindMapping(mio, m_iod);
               // A missing mapping or a non-channel connection has no channel link.
               if (im == null || im.Connection.ConnectionType != EIoConnectionType.Channel)
                    return null;
               string msErrorText;
               // The error text from the lookup is not used here.
               return IOH.GetChannelLink(mio.MetaObject.ProjectHandle, (IIoChannel)im.Connection, out msErrorText );
          }

          public bool HasChildren
          {
               get { return false; }
          }

          public bool IsEditable(int nColumnIndex)
          {
               return nColumnIndex == 5;
          }

          public ITreeTableNode Parent
          {
               get { return m_model.Sentinel; }
          }

          public void SetValue(int nColumnIndex, object value)
          {
               // The value must be an IIoConnection. ChangeMapping receives both getters, and
               // afterwards every row is refreshed through the callback, unlike RefNode, which
               // raises an event for its own row only.
               if (nColumnIndex == 5)
               {
                    ChangeIOHelpers.ChangeMapping(
                         (IIoConnection)value, m_iod, m_getToplevel, m_getObj);
                    m_raiseAllChanged();
               }
               else
                    throw new InvalidOperationException("Column is not writable");
          }

          public void SwapChildren(int nIndex1, int nIndex2)
          {
          }
          #endregion
     }
}
