/*
 * Adds to text lists every text reference in the active module declaration editor that has no
 * entry yet. Execution parses the editor's declaration text and analyzes it against the primary
 * project. It then walks the resulting sections recursively to gather TextRef values. For each
 * reference it finds or creates the named text list under the declaration object's parent, and
 * appends a row keyed by the reference's Id when that Id is absent. All list creations and row
 * appends run inside one CompoundUndoAction scope opened on the project's undo manager.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TextList;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary> Command to create missing (and only missing) textlist entries. </summary>              
    [TypeGuid("{3DF3488F-3F58-42c1-8D92-7F920FCD6603}")]
    [AssociatedOnlineHelpTopic("core.ApplicationComposer.Composer.chm::/ac_create_missing_textlist_entries.htm")]
    public sealed class CmdCreateMissingTextlistEntries : BaseModuleCommand
    {
        #region ctor, dtor

        /// <summary>Ctor.</summary>
        public CmdCreateMissingTextlistEntries()
            : base(
                "",
                Strings.Cmd_CreateMissingTextlistEntries_Name,
                Strings.Cmd_CreateMissingTextlistEntries_Desc,
                0
                )
        {
        }

        #endregion

        #region methods

        /// <summary>
        /// Yields null when the active view is not an m-decl editor; visibility, enabling and
        /// execution all test for that null.
        /// </summary>
        private static IMDeclEditor GetActiveMDeclEditor() { return SystemInstances.Engine.Frame.ActiveView as IMDeclEditor; }
        #endregion

        #region command implementation

        /// <summary> True if command is visible in command UI (menu, toolbar or context menu). </summary>
        public override bool IsVisible(bool bContextMenu) { return !bContextMenu && GetActiveMDeclEditor() != null; }

        /// <summary> True if command is visible and enabled. </summary>
        public override bool Enabled {
            // Enabled only when the active editor belongs to the primary project, because
            // execution reads the declaration through the editor's project handle but resolves
            // text lists and undo through the primary project handle.
            get {
                IMDeclEditor ed = GetActiveMDeclEditor();
                return ed != null && ((IEditor)ed).ProjectHandle == Common.PrimaryProject().Handle;
            }
        }

        /// <summary> Executes the command semi-internal, with arguments. </summary>
        protected override void DoExecuteBatch(string[] arguments)
        {
            // A batch run without a frame is rejected with BatchInteractiveException, since the
            // command needs an active editor view.
            IEngine e = SystemInstances.Engine;
            if(e.Frame == null) {
                throw new BatchInteractiveException(this.BatchCommand);
            }

            int iProj = Common.PrimaryProject().Handle;

            IMDeclEditor ed = GetActiveMDeclEditor();
            if (null == ed) return;

            List<IMsg> msgs = new List<IMsg>();
            // Parse messages collect in msgs, which the analyzer arguments reuse below; a null
            // syntax tree ends the command without any change.
            IMDeclSyn snMd = MDecls.Parse(ed.GetDeclText(), ((IEditor)ed).ProjectHandle, ((IEditor)ed).ObjectGuid, msgs);
            if (null == snMd) return;

            // Declaration specs come from the generator extensions; the analyzer writes its own
            // messages into a fresh list that is then dropped.
            IEnumerable<IDeclSpec> specs = MDecls.DeclSpecs(GeneratorData.Extensions, false);
            AnalyzerArgs args = new AnalyzerArgs(CompileInfo.Singleton, ModuleRepository.Singleton, iProj, msgs);
            IMDecl declMd = MDeclAnalyzer.Analyze(args, snMd.ModuleName.Name, snMd, specs, new List<IMsg>());
            if (declMd == null) return;

            // References keep section order and duplicates; the list lookup and HasId check below
            // run against current state for each reference.
            List<TextRef> textRefs = CollectTextRefs(declMd);

            IMetaObjectStub ms = OH.GetStub(((IEditor)ed).ProjectHandle, ((IEditor)ed).ObjectGuid);

            // Text lists are looked up and created under the declaration object's parent; without
            // a parent, Guid.Empty is passed as the parent.
            Guid gdTextLists = OH.HasParent(ms) ? OH.GetParent(ms).ObjectGuid : Guid.Empty;

            IUndoManager undoMgr = OH.GetUndoManager(iProj);

            // The using scope groups every undo action added in the loop and ends the group on
            // dispose, even when an exception leaves the loop.
            using(new CompoundUndoAction(undoMgr)) {
                foreach (TextRef tr in textRefs)
                {
                    IMetaObjectStub tlStub = TLH.FindBelowParent(iProj, gdTextLists, tr.TextlistName);
                    if (tlStub == null)
                    {
                        // create textlist if it doesn't exist
                        IObject obj = TLH.Create();
                        // The new list gets a fresh Guid, the reference's list name and position
                        // -1; its stub is fetched so the row append below can target it.
                        Guid gd = OH.OM.AddObject(iProj, gdTextLists, Guid.NewGuid(), obj, tr.TextlistName, -1);
                        tlStub = OH.GetStub(iProj, gd);
                    }
                    if (!TLH.HasId(tlStub, tr.Id))
                    {
                        // create entry in textlist if not present
                        IUndoableAction tlAct = AppendTLRowAction(tlStub.ProjectHandle, tlStub.ObjectGuid, tr.Id, tr.Id);
                        // Redo applies the append at once, and the action is only then registered,
                        // so an undo calls its RemoveRowI delegate with the same Id.
                        tlAct.Redo();
                        undoMgr.AddAction(tlAct);
                    }
                }
            }
        }

        /// <summary>
        /// Gathers TextRef values depth first from every top-level section of the analyzed
        /// declaration.
        /// </summary>
        private static List<TextRef> CollectTextRefs(IMDecl mdcl)
        {
            List<TextRef> tr = new List<TextRef>();
            foreach (ISec sec in mdcl.Sections)
            {
                CollectTextRefs(sec, tr);
            }
            return tr;
        }

        /// <summary>
        /// Recurses into nested sections; of the other entries, only IDef entries whose value is a
        /// TextRef are kept, and all else is skipped.
        /// </summary>
        private static void CollectTextRefs(ISec s, List<TextRef> tr)
        {
            foreach (IEntry e in s.Entries)
            {
                if (e is ISec)
                {
                    CollectTextRefs((ISec)e, tr);
                }
                else if (e is IDef)
                {
                    IDef d = (IDef)e;
                    if (d.Value is TextRef)
                    {
                        tr.Add((TextRef)d.Value);
                    }
                }
            }
        }

        /// <summary>
        /// The redo delegate appends the row and the undo delegate removes it by the same Id; the
        /// caller passes tr.Id for both Id and default text.
        /// </summary>
        private static IUndoableAction AppendTLRowAction(int nProj, Guid gdObj, string stId, string stDefault)
        {
            return new GenericObjAction<ITextListObject2>(nProj, gdObj,
                delegate(ITextListObject2 tl) { TLH.AppendRowI(tl, stId, stDefault); },
                delegate(ITextListObject2 tl) { TLH.RemoveRowI(tl, stId); },
                "Append row", "Remove row");
        }

        #endregion

    }
}
