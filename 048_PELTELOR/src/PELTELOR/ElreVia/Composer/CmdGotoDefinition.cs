using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{    
    /// <summary>
    /// Command to go to the definition of the element under the cursor in the m-decl-editor.
    /// </summary>       
    [TypeGuid("{E7F85B26-3F14-44E0-9D95-D5690BBF2658}")]    
    class CmdGotoDefinition : IStandardCommand
    {
        #region methods

        /// <summary>
        /// A match needs the same name, line and column, so an identifier with the same name at
        /// another place in the value does not count.
        /// </summary>
        private static IMTokenId ValTokensContain(IList<IMToken> valTok, IMTokenId cmpTok)
        {
            foreach(IMToken t in valTok) {
                IMTokenId idTok = t as IMTokenId;
                if(idTok != null) {
                    if(idTok.Name.Equals(cmpTok.Name) &&
                        idTok.Pos.Column == cmpTok.Pos.Column && idTok.Pos.Line == cmpTok.Pos.Line) {
                        return idTok;
                    }
                }
            }
            return null;
        }

        private static bool TokenEqualsSrcPos(ISourcePos pos, string name, IMTokenId cmpTok)
        {
            if(cmpTok == null) {
                return false;
            }
            // The token line carries the source position ID (see GetSelection), so here it is
            // compared with PositionId and not with a text line.
            if(name.Equals(cmpTok.Name) && pos.PositionId == cmpTok.Pos.Line) {
                return true;
            }
            return false;
        }

        /// <summary> Search the token in a section and in all subsections of it. </summary>
        private static IEntry2 FindEntry(IEnumerable<IEntry> entries, ref IMTokenId idTok)
        {
            foreach(IEntry e in entries) {
                IDef def = e as IDef;
                ISec sec = e as ISec;
                if(def != null) {
                    IMTokenId searchFor = ValTokensContain(def.DefSyn.ValTokens, idTok);
                    if(searchFor != null) {
                        idTok = searchFor;
                        return def as IEntry2;
                    }
                }
                if(sec != null) {
                    // A section is matched by its own header target; otherwise the search goes
                    // into its subsections depth first and returns the first hit.
                    if(idTok.Pos.Line == sec.EntrySyn.Pos.PositionId && idTok.Name.Equals(sec.SecSyn.Target)) {
                        return sec as IEntry2;
                    }
                    else
                    {
                        IEntry2 searchFor = FindEntry(sec.Entries, ref idTok);
                        if(searchFor != null)
                            return searchFor;
                    }
                }
            }
            return null;
        }

        private IMTokenId GetSelection(IMDeclEditor ed)
        {
            long selPos;
            int len;
            ed.GetSelection(out selPos, out len);

            int selCol;
            short line;
            // The combined selection position is split into a position ID, which overwrites
            // selPos, and a column, which lands in line.
            PositionHelper.SplitPosition(selPos, out selPos, out line);
            // The value split into line is used as the column within the declaration line.
            selCol = line; // this just happens to work

            string txt = ed.GetDeclText(selPos);
            MDeclScanner scanner = MDeclScanner.CreateSingleLineScanner(default(MDeclScanner.SingleState), txt);
            while(scanner.HasToken) {
                IMToken t = scanner.Peek();
                scanner.Consume();
                // The token whose range [Column, Column+Length) contains the caret is chosen;
                // without one the result is null and the command is disabled.
                if(t.Pos.Column <= selCol && t.Pos.Column + t.Pos.Length > selCol) {
                    // The new token keeps the position ID in its line field, which
                    // TokenEqualsSrcPos and FindEntry rely on.
                    IMTokenId idTok = new MTokenId(new TokPos(t.Pos.StartOffset, (int)selPos, t.Pos.Column, t.Pos.Length), txt);
                    return idTok;
                    
                }
            }
            return null;
        }

        private IMDeclEditor GetMDeclEditor()
        {
            IFrame f = SystemInstances.Engine.Frame;
            if(f != null)
                return f.ActiveView as IMDeclEditor;
            return null;
        }

        private IMDecl GetMDecl(IMDeclEditor ed)
        {
            IModuleDeclObject declObj = ed.GetDeclObj(false);
            if(declObj == null)
                return null;

            List<IMsg> msgs = new List<IMsg>();
            // The editor text is parsed and analyzed again on every call, so results follow
            // unsaved edits.
            IMDeclSyn synTree = MDecls.Parse(declObj.DeclText.Text, ed.ProjectHandle, declObj.MetaObject.ObjectGuid, msgs);
            if(synTree == null)
                return null;
            
            AnalyzerArgs analyzerArguments = new AnalyzerArgs(CompileInfo.Singleton, ModuleRepository.Singleton, ed.ProjectHandle, msgs);             
            string modName = declObj.MetaObject.Name;
          
            IMDecl declMd = MDeclAnalyzer.Analyze(analyzerArguments, modName, synTree, 
                MDecls.DeclSpecs(GeneratorData.Extensions, false), new List<IMsg>());

            if(declMd != null)
                return declMd;
            
            return null;
        }
        #endregion

        #region ICommand interface
        /// <summary>Get the command ID.</summary>
        public static Guid TheGuid() { return OH.TypeGuid<CmdGotoDefinition>(); }

        ///<summary>Create arguments for batch command.</summary>
        public string[] CreateBatchArguments() { return new string[0]; }
        
        /// <summary> Called when command is added to UI items. </summary>
        public void AddedToUI() { }

        /// <summary> Called when command is removed from UI. </summary>
        public void RemovedFromUI() { }

        /// <summary>Name of command category this command belongs to. 
        /// (Should only return a constant, because this function might be called more than once.) </summary>
        public Guid Category { get { return MTreeCommandCategory.TheGuid; } }

        /// <summary> Short name of the command. (Should only return a constant, because this function might be called more than once.) </summary>
        public string Name { get { return Strings.Cmd_MDecl_GotoDef; } }

        /// <summary> Describing text. (Should only return a constant, because this function might be called more than once.) </summary>
        public string Description { get { return Strings.Cmd_MDecl_GotoDef_Desc; } }

        /// <summary> Text displayed as tooltip. (Should only return a constant, because this function might be called more than once.) </summary>
        public string ToolTipText { get { return Strings.Cmd_MDecl_GotoDef_Desc; } }

        /// <summary> Small command icon. (Should only return a constant, because this function might be called more than once.) 
        /// May be null if command has no icon. </summary>
        public Icon SmallIcon { get { return null; } }

        /// <summary> Large command icon. (Should only return a constant, because this function might be called more than once.) 
        /// May be null if command has no icon. </summary>
        public Icon LargeIcon { get { return null; } }

        /// <summary> True if command is enabled. </summary>
        public bool Enabled { get { IMDeclEditor ed = GetMDeclEditor(); return ed != null && GetSelection(ed) != null; } }

        /// <summary> True if command is visible in command UI (menu, toolbar or context menu). </summary>
        public bool IsVisible(bool bContextMenu) { return bContextMenu && GetMDeclEditor() != null; }

        /// <summary> An array of 2 strings, first command name, second command arguments.
        /// If batch execution is possible. (e.g. if 'Save' was clicked but no filename was set, the batch execution 
        /// 'FileSave;filename' can be used to re-run the command later (e.g. in a macro ));    
        /// The command name can be found through OH.GetContextArg() or any implementation of IArgumentable. </summary>
        public string[] BatchCommand { get { return new string[0]; } }

        /// <summary> Execute command without user interaction, i.e. with the arguments from BatchCommand.
        /// If user interaction isn't possible, a BatchInteractiveException will be thrown. </summary>
        public void ExecuteBatch(string[] arguments) {
            IMDeclEditor ed = GetMDeclEditor();
            if(ed == null)
                return;

            IMDecl me = GetMDecl(ed);
            if(me != null) {
                IMTokenId selTok = GetSelection(ed);
                IEntry2 entry = FindEntry(me.Sections, ref selTok);
                IDecl implBy = me.ImplementedBy;
                IMDecl imports = me.Imports;

                IGotoDefinition gdSpec = null;

                // Matches on implementedBy or imports override the entry spec; imports is checked
                // last, so it wins if both match.
                if(implBy != null) {
                    if(TokenEqualsSrcPos(me.DeclSyn.ImplementedBy.Pos, me.DeclSyn.ImplementedBy.Name, selTok)) {
                        gdSpec = new GotoPos(implBy.Pos);
                    }
                }

                if(imports != null) {
                    if(TokenEqualsSrcPos(me.DeclSyn.Imports.Pos, me.DeclSyn.Imports.Name, selTok)) {
                        gdSpec = new GotoPos(imports.DeclSyn.Pos);
                    }
                }

                // Fall back to the definition spec of the entry found, but only if it supports
                // going to a definition.
                if(entry != null && gdSpec == null) {
                    gdSpec = entry.Spec as IGotoDefinition;
                }
                if(gdSpec == null) {
                    return;
                }                
                
                ISourcePos defPos = gdSpec.GetDefinitionPos(selTok, entry, me);
                if(defPos == null) {
                    return;
                }

                IMetaObjectStub node = OH.GetStub(defPos.ProjectHandle, defPos.ObjectGuid);

                if(node == null) {
                    return;
                }                
                
                // Opens or activates the editor of the object that holds the definition, which may
                // differ from the current one.
                IEditorView ev = SystemInstances.Engine.Frame.OpenEditorView(node, Guid.Empty, null);
                if(ev == null) {
                    return;
                }                

                // Selection uses the same combined position ID and offset form that GetSelection
                // splits.
                ev.Select(PositionHelper.CombinePosition(defPos.PositionId, defPos.Offset), (int)defPos.Length);

            }        
        }
        #endregion

    }

    /// <summary>
    /// Fixed go-to target that ignores the token, entry and declaration passed in.
    /// </summary>
    internal class GotoPos : IGotoDefinition
    {
        #region members, methods

        ISourcePos m_Pos;

        public GotoPos(ISourcePos pos)
        {
            m_Pos = pos;
        }

        public ISourcePos GetDefinitionPos(IMTokenId idTok, IEntry2 ent, IMDecl declMd)
        {
            return m_Pos;
        }
        
        #endregion
    }
} // namespace PELTELOR.ElreVia.Composer
