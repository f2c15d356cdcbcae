/*
 * Runs the project's enabled generator pipeline over the top-level modules in two passes. First
 * every generator runs Check, then each runs Do, and the command stops at the first failure. The
 * work is done on cloned generator instances inside an undo transaction. Each successful
 * generator's cleanup action and stored data go onto its clone, and the clones are installed as
 * the new pipeline through an undoable action. Unless an error message was logged, the generator
 * hashes in the project's generator data are then refreshed from the composer-relevant objects and
 * the generator settings. The time taken by each phase is logged as an information message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer {
  [AssociatedOnlineHelpTopic("core.ApplicationComposer.Composer.chm::/ac_generate_from_module_tree.htm")]
  [TypeGuid("{917ACB80-E8A4-4c60-B3C5-C6289B9B9687}")]
  public sealed class GenerateCommand : BaseModuleCommand {

    public GenerateCommand()
        : base("Cmd_Generate.ico", Strings.Cmd_Generate_Name, Strings.Cmd_Generate_Desc, 0, new string[] { "Composer", "Generate" }) {
    }

    public override bool IsVisible(bool bContextMenu) {
      return !bContextMenu && CommandVisibility.CommandsVisible;
    }
    public override bool Enabled {
      get {
        return Common.IsProjectLoaded(Common.PrimaryProject()) && Common.AreLibsLoaded() && !Common.IsOnline();
      }
    }
    protected override void DoExecuteBatch(string[] arguments) {
      IEngine engine = SystemInstances.Engine;
      // Generation needs the UI frame; a batch run without one throws.
      if (engine.Frame == null)
        throw new BatchInteractiveException(BatchCommand);

      System.Diagnostics.Stopwatch stopWatchAll = new System.Diagnostics.Stopwatch();
      stopWatchAll.Start();

      using (new NoObjectProtection()) {
        IProject proj = engine.Projects.PrimaryProject;
        int nProj = proj.Handle;
        // The same buffered wrapper around the CompileInfo singleton is passed to every generator
        // in both passes.
        ICompileInfo compileInfo = new CompileInfoBuffered(CompileInfo.Singleton);
        ILogger log = new GeneratorLogger(nProj);

        // Open editors are saved and old module-tree messages are cleared before any generator
        // starts.
        CmdH.SaveAllOpenEditors();
        Logging.ClearMessages(MessageCatModuleTree.Inst);

        IUndoManager um = OH.GetUndoManager(nProj);

        // Creates the generator data object if the project has none yet.
        IGeneratorData gd = GetGeneratorData(nProj);

        using (var lo = new LengthyOperation()) {
          using (var xaIgnore = new UndoTransaction(um)) {

            IGeneratorPipeline gp = gd.GeneratorPipeline;
            // Cloning leaves the pipeline stored in gd untouched while generators run. The clones
            // only replace it through SetGeneratorPipelineAction once both passes succeed.
            IList<IGeneratorInst> gisOld = DeepCopy1(gp.Generators);

            var gis = new List<GenInf>();

            // Instances that are disabled, or whose factory cannot be found, are skipped. Each
            // kept instance gets a fresh generator from its factory.
            foreach (IGeneratorInst gi in gisOld) {
              IGeneratorFactory gf = GeneratorData.FindFactory(gi.GeneratorGuid);
              if (gf != null && gi.Enabled)
                gis.Add(new GenInf(gf, gi, gf.Create()));
            }


            var stopWatchChecks = new System.Diagnostics.Stopwatch();
            stopWatchChecks.Start();

            foreach (GenInf gid in gis) {
              var stopWatch = new System.Diagnostics.Stopwatch();
              stopWatch.Start();

              var genArgs = new GenArgs(nProj, compileInfo, ModuleRepository.Singleton, log, lo.ProgressCallback,
                                        um, gid.gi.Settings);
              // A failed check ends the command before any generator runs Do, and the return skips
              // the transaction's Commit.
              if (!gid.g.Check(genArgs, GenH.GetToplevel(nProj), gid.gi.StoredData))
                return;

              stopWatch.Stop();
              InfoMsg(log, Strings.Cmd_Generate_TimeForChecks_2, gid.gf.DisplayName, GenH.FormatTimespan(stopWatch.Elapsed));
            }

            stopWatchChecks.Stop();
            // The total for all checks is logged only when more than one generator ran, since with
            // one it would repeat the per-generator time.
            if (gis.Count > 1) {
              InfoMsg(log, Strings.Cmd_Generate_TimeForAllChecks_1, GenH.FormatTimespan(stopWatchChecks.Elapsed));
            }

            var stopWatchGeneration = new System.Diagnostics.Stopwatch();
            stopWatchGeneration.Start();

            foreach (GenInf gid in gis) {
              var stopWatch = new System.Diagnostics.Stopwatch();
              stopWatch.Start();
              // The cleanup action stored by this instance's previous run is executed before the
              // instance runs again.
              ICleanupAction cult = gid.gi.CleanupAction;
              if (cult != null)
                cult.Clean();
              ICleanupAction ca = null;
              var genArgs = new GenArgs(nProj, compileInfo, ModuleRepository.Singleton, log, lo.ProgressCallback,
                                        um, gid.gi.Settings);
              IGenericObject newData = gid.gi.StoredData;
              // Do receives the previously stored data by ref and may replace it. The new data and
              // cleanup action are written back to the cloned instance only when Do returns true.
              bool b = gid.g.Do(genArgs, GenH.GetToplevel(nProj), ref newData, out ca);
              stopWatch.Stop();
              InfoMsg(log, Strings.Cmd_Generate_TimeForRun_2,
                      gid.gf.DisplayName, GenH.FormatTimespan(stopWatch.Elapsed));
              // A failing generator stops the pass. Later generators do not run, and the pipeline
              // and hashes stay as they were.
              if (b) {
                gid.gi.CleanupAction = ca;
                gid.gi.StoredData = newData;
              } else
                return;
            }

            stopWatchGeneration.Stop();
            if (gis.Count > 1)
              InfoMsg(log, Strings.Cmd_Generate_TimeForAllRuns_1, GenH.FormatTimespan(stopWatchGeneration.Elapsed));

            // Hashes are refreshed only when no error was logged under the category
            // CmdOneClickGenerateUpload.AC_MESSAGECAT.
            if(!CmdOneClickGenerateUpload.ErrorMessageOccured(CmdOneClickGenerateUpload.AC_MESSAGECAT))
            {
              UpdateAllGeneratorHashes(nProj, gd, gp, um);
            }

            // The action is applied with Redo and then recorded, so an undo restores the pipeline
            // that gd held before this run.
            IUndoableAction a = SetGeneratorPipelineAction(gd, gisOld);
            a.Redo();
            um.AddAction(a);

            xaIgnore.Commit();
            stopWatchAll.Stop();
            InfoMsg(log, Strings.Cmd_Generate_TotalTime_1, GenH.FormatTimespan(stopWatchAll.Elapsed));
            lo.ProgressCallback.NextTask("", 0, "");
            // stopWatchAll restarts here, so the closing message below times only what follows the
            // commit, including leaving the transaction and lengthy-operation scopes.
            stopWatchAll.Reset();
            stopWatchAll.Start();

          }
        }

        stopWatchAll.Stop();
        InfoMsg(log, Strings.Cmd_Generate_EndComp_1, GenH.FormatTimespan(stopWatchAll.Elapsed));
      }
    }

    /// <summary>
    /// Stores a hash for each composer-relevant object, keyed by its object guid. It also stores a
    /// settings hash for each generator instance whose factory is found, keyed by the factory guid.
    /// Afterwards any stored hash whose key was not touched in this call is removed. Each stored
    /// hash goes through an undoable action that is applied with Redo and registered with um, while
    /// the removals call gd directly.
    /// </summary>
    public static void UpdateAllGeneratorHashes(int nProj, IGeneratorData gd, IGeneratorPipeline gp, IUndoManager um)
    {
      IList<Guid> existingGds = new List<Guid>();

      foreach(IObject obj in GeneratorData.GetAllComposerRelevantObjects(nProj))
      {
        IUndoableAction action = SetGeneratorHashAction(gd, obj.MetaObject.ObjectGuid,
          GeneratorData.GetGenericInstanceDataHashCode(obj));
        action.Redo();
        um.AddAction(action);

        existingGds.Add(obj.MetaObject.ObjectGuid);
      }

      IGeneratorFactory genFac;
      byte[] settingsHash;
      IUndoableAction newHashAction;
      foreach (IGeneratorInst inst in gp.Generators)
      {
        genFac = GeneratorData.FindFactory(inst.GeneratorGuid);

        if (genFac != null)
        {
          genFac.Create();
          settingsHash = GetGeneratorSettingsHashCode(inst.Settings, inst);
          newHashAction = SetGeneratorHashAction(gd, genFac.Guid, settingsHash);
          newHashAction.Redo();
          um.AddAction(newHashAction);

          existingGds.Add(genFac.Guid);
        }
      }

      // The keys to drop are copied into a list first, so gd.GeneratorHashes is not changed while
      // it is being enumerated.
      IList<Guid> gdHashesToRemove = new List<Guid>(
        from gdHash in gd.GeneratorHashes.Keys
        where !existingGds.Contains(gdHash)
        select gdHash
        );
      foreach(Guid gdHash in gdHashesToRemove)
      {
        gd.RemoveGeneratorHash(gdHash);
      }
    }

    /// <summary>
    /// Builds the action without applying it. The undo step depends on the state when the action is
    /// built: with no previous hash, undo removes the entry; otherwise undo writes the old hash
    /// back.
    /// </summary>
    private static IUndoableAction SetGeneratorHashAction(IGeneratorData gd, Guid gdInstance, byte[] hashCode)
    {
      byte[] oldHashCode = gd.GetGeneratorHash(gdInstance);
      if (oldHashCode == null)
      {
        return new GenericAction(
          (() => { gd.SetGeneratorHash(gdInstance, hashCode); }),
          (() => { gd.RemoveGeneratorHash(gdInstance); }),
          "Redo SetGeneratorInstanceHash", "Undo SetGeneratorInstanceHash");
      } else
      {
        return new GenericAction(
          (() => { gd.SetGeneratorHash(gdInstance, hashCode); }),
          (() => { gd.SetGeneratorHash(gdInstance, oldHashCode); }),
          "Redo SetGeneratorInstanceHash", "Undo SetGeneratorInstanceHash");
      }
    }

    /// <summary>
    /// Settings that implement IGeneratorSettings2 add their own hash, which CombinedMD5Hash merges
    /// with the instance's generic hash. Any other settings give the generic hash alone.
    /// </summary>
    private static byte[] GetGeneratorSettingsHashCode(IGeneratorSettings gs, IGeneratorInst gi)
    {
      IGeneratorSettings2 gs2 = gs as IGeneratorSettings2;

      if (gs2 != null)
      {
        return GeneratorData.CombinedMD5Hash(new IEnumerable<byte>[] { gs2.GetGeneratorSettingsHashCode(),
          GeneratorData.GetGenericGeneratorSettingsHash(gi)});
      } else
      {
        return GeneratorData.GetGenericGeneratorSettingsHash(gi);
      }
    }

    private static void InfoMsg(ILogger log, string stFmt, params object[] args) {
      // Every message gets the same LoggerPosObject of -1, Guid.Empty, -1 and 0. stFmt must have
      // one placeholder for each entry in args.
      log.Log(ELogSeverity.Information, new LoggerPosObject(-1, Guid.Empty, -1L, 0), String.Format(stFmt, args));
    }

    /// <summary>
    /// gpOld is captured when the action is built, so undo restores the pipeline as it was at that
    /// moment. Redo installs a new GeneratorPipeline built from gis.
    /// </summary>
    private static IUndoableAction SetGeneratorPipelineAction(IGeneratorData gd, IEnumerable<IGeneratorInst> gis) {
      IGeneratorPipeline gpOld = gd.GeneratorPipeline;
      return new GenericObjAction<IGeneratorData>(gd.MetaObject.ProjectHandle, gd.MetaObject.ObjectGuid,
        gdW => gdW.GeneratorPipeline = new GeneratorPipeline(gis),
        gdW => gdW.GeneratorPipeline = gpOld,
        Strings.Act_Set_Generator_Pipeline, Strings.Act_Reset_Generator_Pipeline);
    }

    /// <summary>
    /// Clones each element through ICloneable and throws ArgumentException at the first element
    /// that is not cloneable. How deep each copy goes depends on that element's Clone.
    /// </summary>
    static List<T> DeepCopy1<T>(IEnumerable<T> ts) {
      var result = new List<T>();
      foreach (T t in ts)
        if (t is ICloneable)
          result.Add((T)((ICloneable)t).Clone());
        else
          throw new ArgumentException("Element is not cloneable");
      return result;
    }

    /// <summary>
    /// True only when exactly one generator data object exists; zero or several both give false.
    /// </summary>
    public static bool GeneratorDataExists(int nProj) {
      var geners = new List<IGeneratorData>(OH.EnumAllT<IGeneratorData>(nProj));
      return geners.Count == 1;
    }

    /// <summary>
    /// With no generator data object, one is created; with several, the first one enumerated is
    /// used.
    /// </summary>
    public static IGeneratorData GetGeneratorData(int nProj) {
      var geners = new List<IGeneratorData>(OH.EnumAllT<IGeneratorData>(nProj));
      IGeneratorData gd = null;
      if (geners.Count == 0)
        gd = CreateGeneratorDataObject(nProj);
      else
        gd = geners[0];
      return OH.Resolve<IGeneratorData>(gd);
    }

    /// <summary>
    /// Adds a new GeneratorData named AC_GENERATOR_DATA under a fresh guid, then resolves it
    /// through the guid that AddObject returns.
    /// </summary>
    private static IGeneratorData CreateGeneratorDataObject(int nProj) {
      var gd = new GeneratorData();
      IObjectManager om = SystemInstances.ObjectMgr;
      Guid guidNew = om.AddObject(nProj, Guid.Empty, Guid.NewGuid(), gd, "AC_GENERATOR_DATA", -1);
      return OH.Resolve<IGeneratorData>(nProj, guidNew);
    }

    /// <summary>
    /// Keeps a factory, its instance and the generator made from it together, so both passes and
    /// the log messages work on the same three.
    /// </summary>
    struct GenInf {
      public IGeneratorFactory gf;
      public IGeneratorInst gi;
      public IGenerator g;
      public GenInf(IGeneratorFactory gf_, IGeneratorInst gi_, IGenerator g_) {
        gf = gf_;
        gi = gi_;
        g = g_;
      }
    }
  }
}
