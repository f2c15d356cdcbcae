/*
 * Edits the parameter sections of an extension module declaration as a table, with a list of
 * related compiler messages below it. Reload rebuilds the model with one ParamDeclNode per "Param"
 * section in text order and keeps only messages located inside the "Parameters" section. Add,
 * delete and move do not change the model. They first call the getObj delegate with true and stop
 * if it returns null, then open BeginCompound and change the declaration text through ExtDeclData,
 * then call Refresh. The row to select is kept in m_iSelectedParam, and Reload selects that row
 * again. Name and Desc cells hold TextRef values, which TextlistEntryRenderer shows as text-list
 * default text and TextlistEditor opens in the text list.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;

using U = PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Composer
{
   /// <summary>
   /// Tab editor for the "Parameters" section; table row indices always match the order of "Param"
   /// sections in the declaration text.
   /// </summary>
   [AssociatedOnlineHelpTopic( "core.ApplicationComposer.Editor.chm::/ac_parameters_extension_module.htm" )]
   internal class ExtMDeclParamEditor : UserControl, IExtMDeclTabEditor
   {
      /// <summary>
      /// Fields start empty and m_iSelectedParam is -1, meaning no row to restore; Reload must run
      /// before any edit or lookup that reads m_ed.
      /// </summary>
      public ExtMDeclParamEditor()
      {
         InitializeComponent();
         m_model = new DefaultTreeTableModel();
         m_getObj = null;
         m_ed = null;
         m_mosTL = null;
         m_iSelectedParam = -1;
         // Columns 0 to 5 are Id, Name, Desc, Variable, Type and Default, in the same order as the
         // indices ParamDeclNode.GetValue switches on; only Name and Desc use the text-list
         // renderer and editor.
         m_model.AddColumn( Strings.Editor_ExtMDecl_Param_Col_Id, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,
                            TextBoxTreeTableViewEditor.TextBox, false );
         m_model.AddColumn( Strings.Editor_ExtMDecl_Param_Col_Name, HorizontalAlignment.Left, TextlistEntryRenderer.Singleton,
                            TextlistEditor.Singleton, true );
         m_model.AddColumn( Strings.Editor_ExtMDecl_Param_Col_Desc, HorizontalAlignment.Left, TextlistEntryRenderer.Singleton,
                            TextlistEditor.Singleton, true );
         m_model.AddColumn( Strings.Editor_ExtMDecl_Param_Col_Variable, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,
                            TextBoxTreeTableViewEditor.TextBox, false );
         m_model.AddColumn( Strings.Editor_ExtMDecl_Param_Col_Type, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,
                            TextBoxTreeTableViewEditor.TextBox, false );
         m_model.AddColumn( Strings.Editor_ExtMDecl_Param_Col_Default, HorizontalAlignment.Right, LabelTreeTableViewRenderer.NormalString,
                            TextBoxTreeTableViewEditor.TextBox, false );

         m_ttv.Model = m_model;
         AdjustColumnWidth();
      }

      /// <summary>
      /// Stores the delegate, data and text list for later edits, then rebuilds both the table and
      /// the message list from m_ed.
      /// </summary>
      public void Reload( GetExtMDeclObj getObj, ExtDeclData ed, IMetaObjectStub mosTL )
      {
         // Reset the current data.
         m_getObj = getObj;
         m_ed = ed;
         m_mosTL = mosTL;

         // Passing false asks for the object without requiring write access; the result is used
         // below only to filter messages by project and object.
         IExtensionModuleDeclObject emdo = m_getObj( false );

         // Fill the table from the beginning.
         m_model.ClearRootNodes();
         // Rows are added in the order FindByPath returns sections, so a row's Index can be used
         // to index the same list in GetSelection, DeleteSelectedParameters and the move methods.
         foreach( ISec s in m_ed.MDecl.FindByPath( "Parameters", "Param" ).Cast<ISec>() )
         {
            // Pairs the section with the module parameter whose Id equals the section target,
            // ignoring case; pd stays null when there is no module or no match, and then Type and
            // Default show empty.
            IModuleParamDecl pd = null;
            if( m_ed.Module != null )
               pd = Fun.Find( pd_ => (GenH.StrEqCI( s.SecSyn.Target, pd_.Id )), m_ed.Module.Params );
            var node = new ParamDeclNode( m_model, s, CompileInfo.Singleton, m_ed.Module == null ? null : m_ed.Module.FBDeclaration, pd, m_ed.Messages );
            m_model.AddRootNode( node );
         }

         // Restores the row chosen by the last add, delete or move, since the model was just
         // cleared.
         if( m_iSelectedParam != -1 )
            SelectParam( m_iSelectedParam );

         AdjustColumnWidth();

         // Show all messages that refer to the active object and that are
         // in the scope of this tab.
         m_lvMessages.BeginUpdate();
         m_lvMessages.Items.Clear();
         foreach( IMsg msg in m_ed.Messages )
         {
            ISourcePos pos = msg.Position;
            // A message is shown only if it belongs to the same project and object as the edited
            // declaration object.
            if( pos.ProjectHandle != emdo.MetaObject.ProjectHandle || pos.ObjectGuid != emdo.MetaObject.ObjectGuid )
               continue;
            // Converts the message position into a selection in the declaration text so it can be
            // tested against the "Parameters" section span.
            LCSel sel = new LCSel( m_ed.DeclText, pos.PositionId, pos.Offset, (int) pos.Length );
            if( !IsSelectionInside( sel ) )
               continue;
            // The second column holds the parameter Id, or "" when the message lies in the section
            // but outside any "Param" entry.
            string[] astMsg = new String[] { MsgToStr( msg ), GetParamId( sel ) };
            m_lvMessages.Items.Add( new ListViewItem( astMsg ) );
         }
         m_lvMessages.EndUpdate();
      }

      /// <summary>
      /// Returns the target of the "Param" section that contains sel, or "" when none does.
      /// </summary>
      private string GetParamId( LCSel sel )
      {
         ISec dummy;
         int nr = GetParamNrAtSel( sel, out dummy );
         if( -1 == nr )
            return "";
         else
            return dummy.SecSyn.Target;
      }

      /// <summary>
      /// Formats a message as the severity text in square brackets followed by the message; an
      /// unknown severity gives empty brackets.
      /// </summary>
      public static string MsgToStr( IMsg msg )
      {
         return string.Format( "[{0}] {1}", SeverityToStr( msg.Severity ), msg.Message );
      }

      private static string SeverityToStr( ELogSeverity s )
      {
         switch( s )
         {
            case ELogSeverity.Error: return Strings.Sev_Error;
            case ELogSeverity.Warning: return Strings.Sev_Warning;
            case ELogSeverity.Info: return Strings.Sev_Info;
            default: return "";
         }
      }

      /// <summary>
      /// Selects the row's first column.
      /// </summary>
      private void SelectParam( int iParamNr )
      {
         ParamEditor.SelectTTVRowCol( m_ttv, iParamNr, 0 );
      }

      /// <summary>
      /// Counts "Param" sections in text order until one matches the Id, ignoring case; with no
      /// match or no loaded data nothing is selected.
      /// </summary>
      private void SelectParamById( string stParamId )
      {
         if( m_ed == null || m_ed.MDecl == null )
            return;
         int i = 0;
         foreach( IEntry e in m_ed.MDecl.FindByPath( "Parameters", "Param" ) )
         {
            ISec sec = (ISec) e;
            if( GenH.StrEqCI( stParamId, sec.SecSyn.Target ) )
            {
               SelectParam( i );
               return;
            }
            ++i;
         }
      }

      #region >> Implementation of IExtMDeclTabEditor

      /// <summary>
      /// Mirrors the Delete button, which the selection handler enables whenever at least one row
      /// is selected.
      /// </summary>
      public bool CanDelete
      {
         get { return m_btDelete.Enabled; }
      }

      public void Delete()
      {
         DeleteSelectedParameters();
      }

      public Control Control
      {
         get { return this; }
      }

      /// <summary>
      /// False when no data is loaded or no "Parameters" section exists; otherwise tests sel
      /// against that section's whole span.
      /// </summary>
      public bool IsSelectionInside( LCSel sel )
      {
         if( m_ed == null || m_ed.MDecl == null )
            return false;

         ISec params_sec = m_ed.MDecl.FindSec( "Parameters", "" );
         return params_sec == null ? false : SelH.IsInside( m_ed, sel, params_sec.SecSyn.Pos );
      }

      /// <summary>
      /// When no "Param" section contains sel, -1 is passed on to SelectParam.
      /// </summary>
      public void Select( LCSel sel )
      {
         ISec s;
         int i = GetParamNrAtSel( sel, out s );
         SelectParam( i );
      }

      /// <summary>
      /// Returns the text-order index of the first "Param" entry whose span contains sel and hands
      /// out that section, or -1 with s null.
      /// </summary>
      private int GetParamNrAtSel( LCSel sel, out ISec s )
      {
         s = null;
         int iTarget = -1;
         int i = 0;
         foreach( IEntry e in m_ed.MDecl.FindByPath( "Parameters", "Param" ) )
         {
            if( SelH.IsInside( m_ed, sel, e.EntrySyn.Pos ) )
            {
               iTarget = i;
               s = (ISec) e;
               break;
            }
            ++i;
         }
         return iTarget;
      }

      /// <summary>
      /// Only the first selected row counts; its Index picks the matching "Param" entry, and null
      /// is returned when nothing is selected.
      /// </summary>
      public LCSel GetSelection()
      {
         SelectedTreeTableViewNodeCollection sel = m_ttv.SelectedNodes;
         if( sel.Count > 0 )
         {
            TreeTableViewNode tn = sel[0];
            IEntry e = U.Fun.Nth( tn.Index, m_ed.MDecl.FindByPath( "Parameters", "Param" ) );
            return SelH.SelFromEntry( e );
         }
         return null;
      }

      #endregion


      /// <summary>
      /// Sizes every column to its content.
      /// </summary>
      private void AdjustColumnWidth()
      {
         for( int i = 0; i != m_model.ColumnCount; ++i )
            m_ttv.AdjustColumnWidth( i, true );
      }

      /// <summary>
      /// Removes the text of every selected "Param" section as one compound edit, then selects the
      /// row at the lowest deleted index.
      /// </summary>
      public void DeleteSelectedParameters()
      {
         // Make sure the document is write-able.
         IExtensionModuleDeclObject emdo = m_getObj( true );
         if( emdo == null )
            return;

         // Offsets and lengths are collected before any text is removed, because each removal
         // moves the text that follows it.
         IList<IEntry> entries = m_ed.MDecl.FindByPath( "Parameters", "Param" ).Create();
         List<Pair<int, int>> dels = new List<Pair<int, int>>();
         // Find first deleted node.
         int iBlank = m_ttv.Model.Sentinel.ChildCount;
         foreach( TreeTableViewNode tn in m_ttv.SelectedNodes )
         {
            iBlank = Math.Min( iBlank, tn.Index );
            // Compute the position in the text.
            ISourcePos pos = entries[tn.Index].EntrySyn.Pos;
            int l = m_ed.GetIndexFromLineCol( (int) pos.PositionId, pos.Offset );
            // Store for later, so we can delete properly.
            dels.Add( U.Fun.Pair( l, (int) pos.Length ) );
         }

         // Deletions run from the highest start offset down. For spans (10,5) and (40,8), removing
         // 40 first leaves offset 10 still pointing at its section.
         m_ed.BeginCompound( Strings.Editor_ExtMDecl_DeleteParams_Desc );
         // Actually delete all marked stuff.
         // Sort the list back to front so indices remain valid during deletion.
         foreach( Pair<int, int> p in U.Fun.Sorted<Pair<int, int>>( CmpDelPos, dels ) )
            m_ed.RemoveText( p.first, p.second );

         // Can we select an entry at the same position? Depends on whether
         // documents deletes surplus newline
         m_iSelectedParam = iBlank;
         m_ed.Refresh();
      }

      /// <summary>
      /// Sorts in descending order of start offset. Comparing (10,5) with (40,8) gives 30, which is
      /// positive, so (10,5) is placed after (40,8).
      /// </summary>
      private static int CmpDelPos( Pair<int, int> p1, Pair<int, int> p2 )
      {
         return p2.first - p1.first;
      }

      /// <summary>
      /// Needs write access and exactly one selected row that is not the first; the target row is
      /// stored before the edit so Reload selects the moved parameter.
      /// </summary>
      private void MoveSelectedParameterUp()
      {
         // Make sure the document is write-able.
         IExtensionModuleDeclObject emdo = m_getObj( true );
         if( emdo == null )
            return;

         if( m_ttv.SelectedNodes.Count != 1 )
            return;

         int iParam = m_ttv.SelectedNodes[0].Index;
         if( 0 == iParam )
            return;

         m_iSelectedParam = iParam - 1;
         m_ed.BeginCompound( Strings.Editor_ExtMDecl_MoveUp_Desc );
         MoveParamUp( iParam );
      }

      /// <summary>
      /// Moves section iParam in front of section iParam-1. Callers guarantee 1 &lt;= iParam &lt;
      /// row count.
      /// </summary>
      private void MoveParamUp( int iParam )
      {
         // Get parameter sections and positions.
         List<IEntry> pss = m_ed.MDecl.FindByPath( "Parameters", "Param" ).Create();
         ISourcePos prev = pss[iParam - 1].EntrySyn.Pos;
         ISourcePos par = pss[iParam].EntrySyn.Pos;

         // Convert to indices into declaration text.
         int iPrev = m_ed.GetIndexFromLineCol( (int) prev.PositionId, prev.Offset );
         int iPar = m_ed.GetIndexFromLineCol( (int) par.PositionId, par.Offset );

         // Get text of the parameter and remove it.
         string st = m_ed.Substring( iPar, par.Length );
         m_ed.RemoveText( iPar, par.Length );
         // Insert selected text as new section ahead of current one.
         m_ed.InsertText( iPrev, st + "\n" );
         m_ed.Refresh();
      }

      /// <summary>
      /// Moving row i down is done by moving row i+1 up, which swaps the two sections; the last row
      /// cannot move down.
      /// </summary>
      private void MoveSelectedParameterDown()
      {
         // Make sure the document is write-able.
         IExtensionModuleDeclObject emdo = m_getObj( true );
         if( emdo == null )
            return;

         if( m_ttv.SelectedNodes.Count != 1 )
            return;

         int iParam = m_ttv.SelectedNodes[0].Index;
         if( m_ttv.Model.Sentinel.ChildCount - 1 == iParam )
            return;

         m_iSelectedParam = iParam + 1;
         m_ed.BeginCompound( Strings.Editor_ExtMDecl_MoveDown_Desc );
         MoveParamUp( iParam + 1 );
      }

      /// <summary>
      /// Writes a new "Param" section whose Name and Desc refer to text-list entries named after
      /// the Id; for example, Id "P1" in text list "TL_X" gives TL_X.P1_Name and TL_X.P1_Desc.
      /// </summary>
      private void CreateNewParameter( string stId, DPath varPath,
                                       string stName, string stDesc )
      {
         // Make sure the document is write-able.
         IExtensionModuleDeclObject emdo = m_getObj( true );
         if( emdo == null )
            return;

         // Fill Name and Description in Text-List.
         string stRefName = stId + "_Name";
         string stRefDesc = stId + "_Desc";

         // default text-list name: TL_<module_name>
         string stTLName = "TL_" + m_ed.MDecl.DeclSyn.ModuleName.Name;

         // use default text-list if one is defined
         if( m_mosTL != null )
            stTLName = m_mosTL.Name;

         // if text-list exists, set default texts
         if( m_mosTL != null && OH.Exists( m_mosTL.ProjectHandle, m_mosTL.ObjectGuid ) )
         {
            TextlistSetDefaultText( m_mosTL, stRefName, stName );
            TextlistSetDefaultText( m_mosTL, stRefDesc, stDesc );
         }

         string stTL = stTLName + ".";

         // New parameter section.
         string stNewParamSec = string.Format(
            "    SEC Param : {0}\n" +
            "        Variable := {1} ;\n" +
            "        Name     := {2}{3} ;\n" +
            "        Desc     := {2}{4} ;\n" +
            "    END_SEC\n",
            stId,
            varPath.ToString(),
            stTL, stRefName, stRefDesc
            );

         // Any node selected?
         m_ed.BeginCompound( Strings.Editor_ExtMDecl_AddParam_Desc );
         // With no selection the section goes after the others, and the stored index equals the
         // current row count, which is the new last row; otherwise it goes before the first
         // selected row and takes that row's index.
         if( m_ttv.SelectedNodes.Count == 0 )
         {
            // No, so append at end.
            // position selects last parameter
            m_iSelectedParam = m_ttv.Model.Sentinel.ChildCount;
            AppendNewParamSection( m_ed, stNewParamSec );
         }
         else
         {
            // Insert before selected node.
            int iRow = m_ttv.SelectedNodes[0].Index;
            m_iSelectedParam = iRow;
            InsertNewParamSection( m_ed, stNewParamSec, iRow );
         }
      }  // CreateNewParameter

      /// <summary>
      /// Inserts the section text directly before the "Param" section at iRow.
      /// </summary>
      private static void InsertNewParamSection( ExtDeclData m_ed, string stParamSec, int iRow )
      {
         InsertNewSubSection( m_ed, "Parameters", stParamSec, iRow, m_ed.MDecl.FindByPath( "Parameters", "Param" ).Cast<ISec>() );
      }

      /// <summary>
      /// Inserts stSubSecText at the start offset of subSecs[iRow], so iRow must be a valid index
      /// into that sequence, and refreshes the data.
      /// </summary>
      public static void InsertNewSubSection( ExtDeclData m_ed, string stSecName, string stSubSecText, int iRow, IEnumerable<ISec> subSecs_ )
      {
         IEnumerable<IEntry> secs = m_ed.MDecl.FindByPath( stSecName );
         List<ISec> subSecs = subSecs_.Create();

         int i = m_ed.GetIndexFromLineCol( (int) subSecs[iRow].EntrySyn.Pos.PositionId, subSecs[iRow].EntrySyn.Pos.Offset );
         m_ed.InsertText( i, stSubSecText );
         m_ed.Refresh();
      }

      /// <summary>
      /// Adds the section text as the last entry of "Parameters", creating that section if it is
      /// missing.
      /// </summary>
      private static void AppendNewParamSection( ExtDeclData m_ed, string stParamSec )
      {
         AppendNewSubSection( m_ed, "Parameters", stParamSec );
      }

      /// <summary>
      /// If no section named stSecName exists, a complete SEC ... END_SEC block is appended at the
      /// end of the text. Otherwise the text goes just before the closing END_SEC of the first such
      /// section.
      /// </summary>
      public static void AppendNewSubSection( ExtDeclData m_ed, string stSecName, string stSubSecText )
      {
         IEnumerable<IEntry> secs = m_ed.MDecl.FindByPath( stSecName );
         // Is there a section?
         if( U.Fun.IsEmpty( secs ) )
         {
            // Add new section at the end.
             m_ed.InsertText( m_ed.DeclText.Length, string.Format( "SEC {0}\n    {1}END_SEC\n", stSecName, stSubSecText ) );
         }
         else
         {
            // Section exists, we can assume: END_SEC at end.
            IEntry s = U.Fun.First( secs );
            // The span is taken to end with "END_SEC". A section starting at offset 200 with
            // length 300 receives the new text at 200 + 300 - 7 = 493.
            int i = m_ed.GetIndexFromLineCol( (int) s.EntrySyn.Pos.PositionId, s.EntrySyn.Pos.Offset );
            m_ed.InsertText( i + s.EntrySyn.Pos.Length - "END_SEC".Length, stSubSecText );
         }
         m_ed.Refresh();
      }

      /// <summary>
      /// Sets the default text of a text-list entry.
      /// </summary>
      /// <param name="mosTL">Text-list to edit.</param>
      /// <param name="stId">Id of text-list entry.</param>
      /// <param name="stDefault">New default text</param>
      public static void TextlistSetDefaultText( IMetaObjectStub mosTL, string stId, string stDefault )
      {
         // A missing Id gets a new row holding the default text; an existing one has only its
         // default text replaced.
         if( !TLH.HasId( mosTL, stId ) )
            TLH.AppendRow( mosTL, stId, stDefault );
         else
            TLH.SetDefault( mosTL, stId, stDefault );
      }

      /// <summary>
      /// True when no "Param" section has this Id as target, ignoring case; the dialog uses it to
      /// check the entered Id.
      /// </summary>
      private bool IsIdUnique( string stId )
      {
         return !m_ed.MDecl.FindByPath( "Parameters", "Param" ).Exists( e_ => (GenH.StrEqCI( stId, ( (ISec) e_ ).SecSyn.Target )) );
      }

      /// <summary>
      /// The dialog is set up from the declaration's ImplementedBy value, and a parameter is
      /// created only when it closes with OK.
      /// </summary>
      private void CreateNewParameter()
      {
         using( NewParameterDlg dlg = new NewParameterDlg( IsIdUnique ) )
         {
            dlg.Initialize( m_ed.MDecl.ImplementedBy );
            DialogResult res = dlg.ShowDialog( this );
            if( res == DialogResult.OK )
               CreateNewParameter( dlg.ParamId, dlg.VarPath, dlg.ParamName, dlg.ParamDesc );
         }
      }

      /// <summary>
      /// Each button handler runs the same operation that the Alt key shortcuts trigger.
      /// </summary>
      private void m_btUp_Click( object sender, EventArgs e )
      {
         MoveSelectedParameterUp();
      }

      private void m_btDown_Click( object sender, EventArgs e )
      {
         MoveSelectedParameterDown();
      }

      private void m_btNew_Click( object sender, EventArgs e )
      {
         CreateNewParameter();
      }

      private void m_btDelete_Click( object sender, EventArgs e )
      {
         DeleteSelectedParameters();
      }

      /// <summary>
      /// With three rows, selecting only index 2 enables Up but not Down; selecting two rows
      /// enables only Delete.
      /// </summary>
      private void m_ttv_SelectionChanged( object sender, EventArgs e )
      {
         SelectedTreeTableViewNodeCollection sel = m_ttv.SelectedNodes;
         int c = m_ttv.Model.Sentinel.ChildCount;
         m_btUp.Enabled = sel.Count == 1 && 0 != sel[0].Index;
         m_btDown.Enabled = sel.Count == 1 && sel[0].Index != c - 1;
         m_btDelete.Enabled = sel.Count > 0;
      }

      /// <summary>
      /// Uses the parameter Id stored in the message's second column; messages without an Id do not
      /// change the table selection.
      /// </summary>
      private void m_lvMessages_SelectedIndexChanged( object sender, EventArgs e )
      {
         if( m_lvMessages.SelectedItems.Count != 1 )
            return;
         ListViewItem lvi = m_lvMessages.SelectedItems[0];
         string paramId = lvi.SubItems[1].Text;
         if( paramId == "" )
            return;
         SelectParamById( paramId );
      }

      /// <summary>
      /// Alt+Up, Alt+Down and Alt+N move or add parameters and mark the key as handled so the table
      /// does not also process it.
      /// </summary>
      private void m_ttv_KeyDown( object sender, KeyEventArgs e )
      {
         if( ( Control.ModifierKeys & Keys.Alt ) == 0 )
            return;
         if( e.KeyCode == Keys.Up )
         {
            MoveSelectedParameterUp();
            e.Handled = true;
         }
         else if( e.KeyCode == Keys.Down )
         {
            MoveSelectedParameterDown();
            e.Handled = true;
         }
         else if( e.KeyCode == Keys.N )
         {
            CreateNewParameter();
            e.Handled = true;
         }
      }

      /// <summary>
      /// Releases the designer-created components as well as the base control.
      /// </summary>
      protected override void Dispose( bool disposing )
      {
         if( disposing && components != null )
            components.Dispose();
         base.Dispose( disposing );
      }

      /// <summary>
      /// Designer layout: the table allows several selected rows, which DeleteSelectedParameters
      /// handles, while the message list allows one.
      /// </summary>
      private void InitializeComponent()
      {
         components = new Container();
         ComponentResourceManager resources = new ComponentResourceManager( typeof( ExtMDeclParamEditor ) );
         m_ttv = new TreeTableView();
         m_btUp = new Button();
         m_lvMessages = new ListView();
         Message = new ColumnHeader();
         Position = new ColumnHeader();
         m_lbMessages = new Label();
         m_btDown = new Button();
         m_btNew = new Button();
         m_btDelete = new Button();
         SuspendLayout();
         //
         // m_ttv
         //
         resources.ApplyResources( m_ttv, "m_ttv" );
         m_ttv.BackColor = SystemColors.Window;
         m_ttv.BorderStyle = BorderStyle.Fixed3D;
         m_ttv.DoNotShrinkColumnsAutomatically = false;
         m_ttv.GridLines = false;
         m_ttv.HeaderStyle = ColumnHeaderStyle.Nonclickable;
         m_ttv.HideSelection = true;
         m_ttv.ImmediateEdit = false;
         m_ttv.Indent = 0;
         m_ttv.KeepColumnWidthsAdjusted = false;
         m_ttv.Model = null;
         m_ttv.MultiSelect = true;
         m_ttv.Name = "m_ttv";
         m_ttv.OpenEditOnDblClk = false;
         m_ttv.ReadOnly = false;
         m_ttv.Scrollable = true;
         m_ttv.ShowLines = false;
         m_ttv.ShowPlusMinus = false;
         m_ttv.ShowRootLines = false;
         m_ttv.SelectionChanged += new EventHandler( m_ttv_SelectionChanged );
         m_ttv.KeyDown += new KeyEventHandler( m_ttv_KeyDown );
         //
         // m_btUp
         //
         resources.ApplyResources( m_btUp, "m_btUp" );
         m_btUp.Name = "m_btUp";
         m_btUp.UseVisualStyleBackColor = true;
         m_btUp.Click += new EventHandler( m_btUp_Click );
         //
         // m_lvMessages
         //
         m_lvMessages.Activation = ItemActivation.OneClick;
         resources.ApplyResources( m_lvMessages, "m_lvMessages" );
         m_lvMessages.Columns.AddRange( new ColumnHeader[] { Message, Position } );
         m_lvMessages.MultiSelect = false;
         m_lvMessages.Name = "m_lvMessages";
         m_lvMessages.ShowGroups = false;
         m_lvMessages.UseCompatibleStateImageBehavior = false;
         m_lvMessages.View = View.Details;
         m_lvMessages.SelectedIndexChanged += new EventHandler( m_lvMessages_SelectedIndexChanged );
         //
         // Message
         //
         resources.ApplyResources( Message, "Message" );
         //
         // Position
         //
         resources.ApplyResources( Position, "Position" );
         //
         // m_lbMessages
         //
         resources.ApplyResources( m_lbMessages, "m_lbMessages" );
         m_lbMessages.Name = "m_lbMessages";
         //
         // m_btDown
         //
         resources.ApplyResources( m_btDown, "m_btDown" );
         m_btDown.Name = "m_btDown";
         m_btDown.UseVisualStyleBackColor = true;
         m_btDown.Click += new EventHandler( m_btDown_Click );
         //
         // m_btNew
         //
         resources.ApplyResources( m_btNew, "m_btNew" );
         m_btNew.Name = "m_btNew";
         m_btNew.UseVisualStyleBackColor = true;
         m_btNew.Click += new EventHandler( m_btNew_Click );
         //
         // m_btDelete
         //
         resources.ApplyResources( m_btDelete, "m_btDelete" );
         m_btDelete.Name = "m_btDelete";
         m_btDelete.UseVisualStyleBackColor = true;
         m_btDelete.Click += new EventHandler( m_btDelete_Click );
         //
         // ExtMDeclParamEditor
         //
         resources.ApplyResources( this, "$this" );
         AutoScaleMode = AutoScaleMode.Font;
         Controls.Add( m_lvMessages );
         Controls.Add( m_btDelete );
         Controls.Add( m_btNew );
         Controls.Add( m_btDown );
         Controls.Add( m_btUp );
         Controls.Add( m_ttv );
         Controls.Add( m_lbMessages );
         MinimumSize = new Size( 280, 230 );
         Name = "ExtMDeclParamEditor";
         ResumeLayout( false );
         PerformLayout();
      }

      /// <summary>
      /// Holds one ParamDeclNode per "Param" section; it is rebuilt completely on every Reload.
      /// </summary>
      private DefaultTreeTableModel m_model;
      /// <summary>
      /// Called with false to read and with true before every edit; a null result cancels the edit.
      /// </summary>
      private GetExtMDeclObj m_getObj;
      private ExtDeclData m_ed;
      private IMetaObjectStub m_mosTL;
      /// <summary>
      /// Row index to select on the next Reload, or -1 for none.
      /// </summary>
      private int m_iSelectedParam;

      private IContainer components;
      private TreeTableView m_ttv;
      private Button m_btUp;
      private ListView m_lvMessages;
      private ColumnHeader Message;
      private ColumnHeader Position;
      private Label m_lbMessages;
      private Button m_btDown;
      private Button m_btNew;
      private Button m_btDelete;
   }  // class ExtMDeclParamEditor

   /// <summary>
   /// Read-only table row for one "Param" section, with no children and the model's sentinel as
   /// parent.
   /// </summary>
   internal class ParamDeclNode : IExtDeclNode, ITreeTableNode
   {
      public ParamDeclNode( ITreeTableModel model, ISec sec, ICompileInfo ci, IDecl fbDecl, IModuleParamDecl pd, IList<IMsg> msgs )
      {
         m_model = model;
         m_sec = sec;
         m_ci = ci;
         m_fbDecl = fbDecl;
         m_pd = pd;
         m_msgs = msgs;
      }

      #region >> Implementation of IExtDeclNode

      /// <summary>
      /// Project and object come from the section's source position; the renderer and editor use
      /// them to locate the text list.
      /// </summary>
      public int ProjectHandle
      {
         get { return m_sec.EntrySyn.Pos.ProjectHandle; }
      }

      public Guid ObjectGuid
      {
         get { return m_sec.EntrySyn.Pos.ObjectGuid; }
      }

      #endregion

      #region >> Implementation of ITreeTableNode

      public int ChildCount
      {
         get { return 0; }
      }

      public ITreeTableNode GetChild( int nIndex )
      {
         return null;
      }

      public int GetIndex( ITreeTableNode node )
      {
         return -1;
      }

      /// <summary>
      /// Columns 1 and 2 return TextRef values, not strings, for the text-list renderer and editor;
      /// any other index returns "".
      /// </summary>
      public object GetValue( int nColumnIndex )
      {
         switch( nColumnIndex )
         {
            case 0:
               return m_sec.SecSyn.Target;
            case 1:
               return m_sec.GetDefVal<TextRef>( "Name" );
            case 2:
               return m_sec.GetDefVal<TextRef>( "Desc" );
            case 3:
               return m_sec.GetDefVal<IInstanceAccess>( "Variable" ).ToString();
            case 4:
               if( m_pd == null )
                  return "";
               else
                  return m_pd.Type;
            case 5:
               if( m_pd == null )
                  return "";
               else
                  return m_pd.InitialValue;
         }
         return "";
      }

      public bool HasChildren
      {
         get { return false; }
      }

      /// <summary>
      /// Only Name and Desc can be edited, and only through the text list.
      /// </summary>
      public bool IsEditable( int nColumnIndex )
      {
         return nColumnIndex == 1 || nColumnIndex == 2;
      }

      public ITreeTableNode Parent
      {
         get { return m_model.Sentinel; }
      }

      /// <summary>
      /// Name and Desc are accepted without changing anything here, because their text lives in the
      /// text list that TextlistEditor opens; any other column throws.
      /// </summary>
      public void SetValue( int nColumnIndex, object value )
      {
         if( nColumnIndex != 1 && nColumnIndex != 2 )
            throw new InvalidOperationException( "Column is not writable" );
      }

      /// <summary>
      /// Nothing happens, because the row has no children.
      /// </summary>
      public void SwapChildren( int nIndex1, int nIndex2 )
      {
      }

      #endregion

      private ITreeTableModel m_model;
      private ISec m_sec;
      private ICompileInfo m_ci;
      private IDecl m_fbDecl;
      private IModuleParamDecl m_pd;

      private IList<IMsg> m_msgs;
   }

   /// <summary>
   /// Shows a TextRef cell as the default text of its text-list entry and not as the reference
   /// itself.
   /// </summary>
   internal class TextlistEntryRenderer : StringRenderer
   {
      /// <summary>
      /// Created on first use and then reused by every column that uses this renderer.
      /// </summary>
      public static TextlistEntryRenderer Singleton
      {
         get
         {
            if( s_inst == null )
               s_inst = new TextlistEntryRenderer();
            return s_inst;
         }
      }

      protected override string ConvertToString2( TreeTableViewNode node, object value )
      {
         // The model node must implement IExtDeclNode and the cell value must be a TextRef,
         // otherwise these casts throw.
         IExtDeclNode ec = (IExtDeclNode) node.View.GetModelNode( node );
         int hProj = ec.ProjectHandle;
         Guid oGuid = ec.ObjectGuid;
         TextRef tr = (TextRef) value;
         string st = TLH.GetDefaultText( hProj, oGuid, tr );
         return st;
      }

      private static TextlistEntryRenderer s_inst;
   }

   // Text-list cell editor.
   // When clicked, open associated text-list.
   internal class TextlistEditor : ITreeTableViewEditor
   {
      /// <summary>
      /// Starts with a TextRef built from two empty strings so that AcceptEdit returns a value even
      /// before any edit.
      /// </summary>
      public TextlistEditor()
      {
         m_tr = new TextRef( "", "" );
      }

      /// <summary>
      /// Returns the TextRef read in BeginEdit, so the cell keeps its reference unchanged.
      /// </summary>
      public object AcceptEdit( TreeTableViewNode node, Control control )
      {
         return m_tr;
      }

      /// <summary>
      /// Marks the edit as already complete, reads the cell's TextRef and opens the text list at
      /// that entry; returns null if it cannot be opened, otherwise an empty TextBox that covers
      /// the cell.
      /// </summary>
      public Control BeginEdit( TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete )
      {
         bEditComplete = true;

         IExtDeclNode ed = (IExtDeclNode) node.View.GetModelNode( node );
         int hProj = ed.ProjectHandle;
         Guid oGuid = ed.ObjectGuid;

         m_tr = (TextRef) node.CellValues[nColumnIndex];

         if( !TLH.OpenAt( hProj, oGuid, m_tr ) )
            return null;

         return new TextBox()
         {
            Bounds = node.GetBounds( nColumnIndex, CellBoundsPortion.View ),
            Text = ""
         };
      }

      public bool OneClickEdit( TreeTableViewNode node, int nColumnIndex )
      {
         return false;
      }

      /// <summary>
      /// One shared instance, so m_tr always holds the reference from the last BeginEdit call of
      /// any column.
      /// </summary>
      public static TextlistEditor Singleton = new TextlistEditor();

      private TextRef m_tr;
   }  // class TextlistEditor

   /// <summary>
   /// Store declaration together with a variable from it.
   /// </summary>
   internal struct VarDecl
   {
      public VarDecl( IDecl dcl, IVar v )
      {
         m_dcl = dcl;
         m_var = v;
      }

      public IDecl Decl
      {
         get { return m_dcl; }
      }

      public IVar Var
      {
         get { return m_var; }
      }

      private IDecl m_dcl;
      private IVar m_var;
   }
}
