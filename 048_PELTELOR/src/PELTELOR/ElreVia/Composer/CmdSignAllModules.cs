/*
 * Signs the declaration text of every root module declaration in the primary project as one
 * undoable step. DoExecuteBatch gets a signer from Licensing. For each MDeclObject root it builds
 * an action with ComputeSignatureAction, applies it with Redo and records it in the undo manager
 * inside an UndoTransaction. Errors go through ErrorMsg to the module tree message category. The
 * transaction is committed only when a signer was obtained and the loop finished, and the module
 * declarations are rescanned afterwards.
 */
using System;
using PELTELOR.ElreVia.ComposerAuthor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Computes signatures for all modules in the primary project.
    /// </summary>
    [AssociatedOnlineHelpTopic("core.ApplicationComposer.Composer.chm::/ac_sign_all_modules.htm")]
    [TypeGuid("{97E0DAFC-9997-4DBF-BA07-932DF6C9844C}")]
    public sealed class CmdSignAllModules : BaseModuleCommand
    {
        public CmdSignAllModules ()
            : base("", Strings.Cmd_SignAllModules_Name, Strings.Cmd_SignAllModules_Desc,
            0)
        {
        }

        /// <summary>
        /// Shown only outside the context menu, and only when commands are visible and the
        /// authoring plug-in is registered.
        /// </summary>
        public override bool IsVisible (bool bContextMenu)
        {
            return !bContextMenu
                && CommandVisibility.CommandsVisible
                && Licensing.IsAuthoringServicePresent();
        }

        public override bool Enabled
        {
            get
            {
                return Common.IsProjectLoaded(Common.PrimaryProject())
                    && Common.AreLibsLoaded();
            }
        }

        protected override void DoExecuteBatch (string[] arguments)
        {
            var engine = SystemInstances.Engine;
            int nProj = Common.PrimaryProject().Handle;
            IUndoManager um = OH.GetUndoManager(nProj);

            // Open editors are saved so that the declaration text signed below includes their
            // pending changes.
            CmdH.SaveAllOpenEditors();
            Logging.ClearMessages(MessageCatModuleTree.Inst);

            // The usings are disposed in reverse order: the transaction ends its compound action,
            // undoing it if not committed, before progress reporting finishes.
            using (var optor = new LengthyOperation())
            using (UndoTransaction tx = new UndoTransaction(um))
            {
                IProgressCallback cb = optor.ProgressCallback;
                cb.NextTask(Strings.Task_SigningModules, -1, Strings.Task_Unit_Modules);
                string stErrmsg;
                ISigner s = Licensing.CreateSigner(out stErrmsg);
                // With no signer, the error is logged and Commit is skipped, so the transaction's
                // Dispose undoes its still-empty compound action.
                if (s == null)
                {
                    ErrorMsg(nProj, stErrmsg);
                }
                else
                {
                    using (s)
                    {
                        // Iterate over all root MDeclObjects
                        foreach (var mosModuleDecl in OH.EnumRoots<MDeclObject>(nProj))
                        {
                            cb.TaskProgress(mosModuleDecl.Name);
                            var aSig = ComputeSignatureAction(mosModuleDecl, s);
                            // Redo applies the signature now, and AddAction records the already
                            // applied action inside the open compound action, so one undo reverts
                            // every module. Per-module failures are logged inside the action and
                            // do not stop the loop. An exception escaping here skips Commit, and
                            // the transaction then undoes the signatures already applied.
                            aSig.Redo();
                            um.AddAction(aSig);
                        }
                    }
                    
                    // Everything went well
                    tx.Commit();
                }
            }
           
            // Runs after both using blocks have closed, whether or not signing succeeded.
            ReadModuleDeclarationsCommand.Scan();
        }

        /// <summary>
        /// The current signature is read when the action is built, before Redo changes it, so the
        /// undo lambda can restore it. The redo lambda signs DeclText.Text; a null object gets the
        /// Err_Module_ReadOnly_1 message. Exceptions from Sign or SetSignature are logged with the
        /// module name instead of propagating. The undo lambda ignores a null object.
        /// </summary>
        private static IUndoableAction ComputeSignatureAction (IMetaObjectStub mosModule, ISigner s)
        {
            int nProj = mosModule.ProjectHandle;
            IModuleDeclObject mdecl = OH.Resolve<IModuleDeclObject>(mosModule);
            string stSignatureOld = mdecl.Signature;

            return new GenericObjAction<MDeclObject>(
                nProj
                , mosModule.ObjectGuid
                , (MDeclObject mdclo) =>
                    {
                        if (mdclo == null)
                        {
                            string stMsg = string.Format(Strings.Err_Module_ReadOnly_1, mosModule.Name);
                            ErrorMsg(nProj, mosModule.ObjectGuid, stMsg);
                        }
                        else
                        {
                            try
                            {
                                string stSig = s.Sign(mdclo.DeclText.Text);
                                mdclo.SetSignature(stSig);
                            }
                            catch (Exception ex)
                            {
                                string stMsg = string.Format(Strings.Err_Computing_Signature_2, mosModule.Name, ex.Message);
                                ErrorMsg(nProj, mosModule.ObjectGuid, stMsg);
                            }
                        }
                    }
                , (MDeclObject mdclo) => { if (mdclo != null) mdclo.SetSignature(stSignatureOld); }
                , "Sign module"
                , "Restore old signature"
                );
        }

        /// <summary>
        /// Guid.Empty logs the error without tying it to any object.
        /// </summary>
        private static void ErrorMsg (int nProj, string stMsg)
        {
            ErrorMsg(nProj, Guid.Empty, stMsg);
        }

        private static void ErrorMsg (int nProj, Guid gdObj, string stMsg)
        {
            Logging.Write(stMsg, gdObj, nProj, -1, 0, ELogSeverity.kError, MessageCatModuleTree.Inst);
        }
    }
}
