/*
 * Watches compile and application-login events and, before either goes ahead, compares freshly
 * computed hashes of composer-relevant objects and generator settings against the hashes stored in
 * the project's generator data. The constructor subscribes both handlers on the shared
 * SystemInstances managers and Dispose detaches them, so an instance keeps reacting until
 * disposed. Both handlers funnel into the static IsGeneratorRunNecessary, which collects added,
 * changed and removed entries, logs them to the module-tree message category, prompts the user,
 * and then either blocks the operation or records the new hashes.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Composer;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    // -------------------------------------------------------
    internal class GeneratorInstanceHashChecker : IDisposable
    {
        //-----
        public GeneratorInstanceHashChecker()
        {
            SystemInstances.LanguageModelMgr.BeforeCompile +=
                new CompileEventHandler(OnBeforeCompile);

            SystemInstances.OnlineMgr.BeforeApplicationLogin += OnBeforeAppLogin;
        }

        // -------------------------------------------------------
        public void Dispose()
        {
            SystemInstances.OnlineMgr.BeforeApplicationLogin -= OnBeforeAppLogin;
            // Unsubscribing with a fresh delegate works because delegate removal matches on target
            // and method, not on the delegate instance.
            SystemInstances.LanguageModelMgr.BeforeCompile -=
                new CompileEventHandler(OnBeforeCompile);
        }

        /// <summary>
        /// Compares two byte hashes for equality. Null hashes are considered identical.
        /// </summary>
        static bool CompareByteHashes(byte[] a, byte[] b)
        {
            if (a == null && b == null)
                return true;
            // Exactly one null counts as a difference, so a null stored hash against a freshly
            // computed empty array is reported as a change.
            if (a == null || b == null)
                return false;
            if (a.Length != b.Length)
                return false;

            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                    return false;
            }
            return true;
        }

        // -------------------------------------------------------
        private void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            if (e.ApplicationGuid == Guid.Empty)
                return;

            // If the arguments are not BeforeCompileEventArgs the cast yields null; with no online
            // argument either, no prompt is shown and the hashes are simply updated.
            IsGeneratorRunNecessary(e as BeforeCompileEventArgs, null);
        }

        // -------------------------------------------------------
        void OnBeforeAppLogin(object sender, OnlineCancelEventArgs e)
        {
            if (e.ObjectGuid == Guid.Empty)
                return;
        
            IsGeneratorRunNecessary(null, e);
        }

        // true if no change, continue
        // false if break
        // -------------------------------------------------------
        public static bool IsGeneratorRunNecessary(BeforeCompileEventArgs eCompile, OnlineCancelEventArgs eOnline)
        {
            // Returns false when there is nothing to check or the user answers No; returns true
            // otherwise, including after any answer other than Yes or No, where the hashes stay
            // untouched.
            int prjHandle = Common.PrimaryProject().Handle;

            // Frueh erkennen, ob Generator noch gar nicht im Spiel ist! (aufwaendige GenData-Konstruktion soll eingespart werden)
            if (CmdH.HasProjectModuleInstances(prjHandle) == false)
            {
                // Without module instances, only a project that already has generator data with
                // stored hashes goes on to the full comparison.
                if (!GenerateCommand.GeneratorDataExists(prjHandle))
                    return false;
                // Keine Anwendung + Hashliste leer -> kommt nur vor, wenn gerade von 15.1 umgestellt wurde
                IGeneratorData oldGenData = ObjHelper.GetGeneratorData(prjHandle);
                if (oldGenData.GeneratorHashes.Count == 0)
                    return false;
            }

            // Etwas aufwaendiger, am Ende vergleichen wir old - new
            IGeneratorData genData = ObjHelper.GetGeneratorData(prjHandle);
            // The comparison works on a clone of the stored pipeline, and that same clone is
            // handed to UpdateAllGeneratorHashes when the user accepts.
            IGeneratorPipeline newPipeline = (IGeneratorPipeline)genData.GeneratorPipeline.Clone();

            IList<IMessage> changedGensMsg = new List<IMessage>();
            IList<IMessage> changedSettingsMsg = new List<IMessage>();
            int cntGensGone = 0;

            // 1. Step: MIO hashes
            IList<Guid> existingGuids = new List<Guid>();
            foreach (IObject o in GeneratorData.GetAllComposerRelevantObjects(prjHandle))
            {
                // Stored hashes are keyed by the object's GUID; a null stored hash marks the
                // object as new and selects the "added" text instead of "changed".
                byte[] oldHash = genData.GetGeneratorHash(o.MetaObject.ObjectGuid);
                byte[] newHash = GeneratorData.GetGenericInstanceDataHashCode(o);

                if (!CompareByteHashes(newHash, oldHash))
                {
                    // Only module instance objects pass themselves to LogWarning, so their message
                    // carries their own GUID and project handle, while the rest fall back to the
                    // primary project.
                    if (o is IModuleInstanceObject)
                        changedGensMsg.Add(LogWarning(string.Format(oldHash == null ? Strings.Dialog_ObjAdded_1 : Strings.Dialog_ObjChanged_1, o.MetaObject.Name), o));
                    else
                        changedGensMsg.Add(LogWarning(string.Format(oldHash == null ? Strings.Dialog_ObjAdded_1 : Strings.Dialog_ObjChanged_1, o.MetaObject.Name), null));
                }
                // Every visited GUID is recorded, changed or not, so step 3 can tell which stored
                // keys no longer have a source.
                existingGuids.Add(o.MetaObject.ObjectGuid);
            }

            // 2. Step: Generator hashes
            foreach(IGeneratorInst gi in newPipeline.Generators)
            {
                // 2.1 first check is generator factory instance exists, as environment can differ between versions!
                IGeneratorFactory genFactory = GeneratorData.FindFactory(gi.GeneratorGuid);
                // A generator whose factory is missing is skipped without recording its GUID, so
                // its stored settings hash is counted as removed in step 3.
                if (genFactory == null)
                    continue;
                genFactory.Create();

                // 2.2 hash check
                IGeneratorSettings2 genSettings = gi.Settings as IGeneratorSettings2;
                // Settings hashes are stored under the factory GUID, in the same hash table as the
                // object GUIDs.
                byte[] oldSettingsHash = genData.GetGeneratorHash(genFactory.Guid);

                byte[] newSettingsHash = null;
                // Settings implementing IGeneratorSettings2 contribute their own hash, merged with
                // the generic settings hash by CombinedMD5Hash; other settings use the generic
                // hash alone.
                if (genSettings != null)
                    newSettingsHash = GeneratorData.CombinedMD5Hash(new IEnumerable<byte>[] { genSettings.GetGeneratorSettingsHashCode(), GeneratorData.GetGenericGeneratorSettingsHash(gi) });
                else
                    newSettingsHash = GeneratorData.GetGenericGeneratorSettingsHash(gi);

                if (!CompareByteHashes(oldSettingsHash, newSettingsHash))
                    changedSettingsMsg.Add(LogWarning(string.Format(Strings.Dialog_ObjChanged_1, genFactory.DisplayName), null));

                existingGuids.Add(genFactory.Guid);
            }

            // 3. Step: Count removed gens
            cntGensGone = PELTELOR.ElreVia.Utilities.Fun.Count(
                PELTELOR.ElreVia.Utilities.Fun.Filter<Guid>(
                    delegate(Guid gdGenMio){ return !existingGuids.Contains(gdGenMio); },
                    genData.GeneratorHashes.Keys
                ));

            // -> output
            PromptResult result = PromptResult.Yes;
            // When nothing changed, or when called without event arguments, result stays Yes and
            // the hashes are rewritten without asking.
            if (changedGensMsg.Count > 0 || cntGensGone>0 || changedSettingsMsg.Count > 0)
            {
                // output only for compilation or login
                if (eCompile != null || eOnline != null)
                {
                    // The category is cleared first so only this run's findings are listed when
                    // the prompt appears.
                    Logging.ClearMessages(MessageCatModuleTree.Inst);
                    if (changedGensMsg.Count > 0)
                    {
                        for (int i = 0; i < changedGensMsg.Count; i++)
                            Logging.Write(changedGensMsg[i], MessageCatModuleTree.Inst);
                    }
                    if (cntGensGone>0)
                    {
                        Logging.Write(LogWarning(string.Format(Strings.Dialog_ObjDeleted_1, cntGensGone), null), MessageCatModuleTree.Inst);
                    }
                    if (changedSettingsMsg.Count>0)
                    {
                        for (int i = 0; i < changedSettingsMsg.Count; i++)
                            Logging.Write(changedSettingsMsg[i], MessageCatModuleTree.Inst);
                    }

                    result = (SystemInstances.Engine.MessageService as IMessageService3).Prompt(Strings.Dialog_RunCheckedGens, PromptChoice.YesNoCancel, PromptResult.No, "Dialog_RunCheckedGens");
                }
            }
            // -> No/OK
            if (result == PromptResult.No)
            {
                // Answering No blocks the operation: a compile gets an error message, a login is
                // cancelled with an exception carrying the cancel text.
                if (eCompile != null)
                    eCompile.AddMessage(new LogMessage(Strings.Msg_CompileCancel, Guid.Empty, prjHandle, -1, 0, Severity.Error));
                else if (eOnline != null)
                    eOnline.Cancel(new Exception(Strings.Msg_LoginCancel));
                return false;
            }
            else if (result == PromptResult.Yes)
            {
                // Accepting stores the new hashes from the cloned pipeline through the project's
                // undo manager.
                GenerateCommand.UpdateAllGeneratorHashes(prjHandle, genData, newPipeline, SystemInstances.ObjectMgr.GetUndoManager(prjHandle));
            }
            return true;
        }

        // -------------------------------------------------------
        private static IMessage LogWarning(string msg, IObject o)
        {
            // A message without an object, or whose object has no meta object, is attached to the
            // primary project with an empty object GUID.
            if (o == null || o.MetaObject==null)
                return new LogMessage(msg, Guid.Empty, Common.PrimaryProject().Handle, -1, 0, Severity.Warning);
            return new LogMessage(msg, o.MetaObject.ObjectGuid, o.MetaObject.ProjectHandle, -1, 0, Severity.Warning);
        }
    }
}
