/*
 * Reads module declarations for the primary project into the module repository. The messages from
 * the read are reported under the module-tree category. The batch entry saves open editors, clears
 * old messages and ensures all projects are loaded before calling Scan, which is public and static
 * so it can also be called outside the command. The generator data's
 * IgnorePreviouslyUnknownModulesGenerators setting decides where the read goes. When it is set,
 * declarations are read into a fresh repository that is then swapped into the singleton. Otherwise
 * the read goes straight into the existing singleton.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;

namespace PELTELOR.ElreVia.Composer {
  [AssociatedOnlineHelpTopic("core.ApplicationComposer.Composer.chm::/ac_read_module_declarations.htm")]
  [TypeGuid("{32B0EB92-CE70-43b8-83D8-1AEACD8181E2}")]
  public sealed class ReadModuleDeclarationsCommand : BaseModuleCommand {
    public ReadModuleDeclarationsCommand() :
      base("ModuleTree.ico", Strings.Cmd_ReadDecls_Name, Strings.Cmd_ReadDecls_Desc, 0, new string[] { "Composer", "ReadModules" }) {
    }

    public override bool IsVisible(bool bContextMenu) {
      return !bContextMenu && CommandVisibility.CommandsVisible;
    }
    public override bool Enabled {
      get {
        return Common.PrimaryProject() != null && Common.IsProjectLoaded(Common.PrimaryProject()) && Common.AreLibsLoaded();
      }
    }

    protected override void DoExecuteBatch(string[] arguments) {
      if (SystemInstances.Engine.Frame == null)
        throw new BatchInteractiveException(BatchCommand);
      CmdH.SaveAllOpenEditors();
      Logging.ClearMessages(MessageCatModuleTree.Inst);
      Common.EnsureAllProjectsLoaded();
      Scan();
    }

    public static void Scan() {
      var stopWatch = new System.Diagnostics.Stopwatch();
      stopWatch.Start();

      using (var lo = new LengthyOperation()) {
        List<IMsg> msgs = new List<IMsg>();

        bool ignorePreviouslyUnknownModulesAndGenerators = 
          ObjHelper.GetGeneratorData(Common.PrimaryProject().Handle).
            IgnorePreviouslyUnknownModulesGenerators;

        // In this branch MDecls.Read fills scannedRepo completely before Swap exchanges it with
        // the singleton. That scan also gets its own timing messages, which the other branch does
        // not log.
        if(ignorePreviouslyUnknownModulesAndGenerators)
        {
          var stopWatchScan = new System.Diagnostics.Stopwatch();
          Logging.Log("Scanning Technology module declarations...", MessageCatModuleTree.Inst);
          stopWatchScan.Start();

          ModuleRepository scannedRepo = new ModuleRepository();

          MDecls.Read(Common.PrimaryProject().Handle, new CompileInfoBuffered(CompileInfo.Singleton), scannedRepo, lo.ProgressCallback, msgs);
                   
          ModuleRepository.Singleton.Swap(scannedRepo);

          stopWatchScan.Stop();
          Logging.Log("...done, took: " + GenH.FormatTimespan(stopWatchScan.Elapsed), MessageCatModuleTree.Inst);
        } else
        {
          // Without the setting, declarations are read directly into the existing singleton
          // repository.
          MDecls.Read(Common.PrimaryProject().Handle, new CompileInfoBuffered(CompileInfo.Singleton), ModuleRepository.Singleton, lo.ProgressCallback, msgs);
        }

        // Messages collected during the read are written only afterwards. CombinePosition merges
        // each position id and offset into the single long that Logging.Write expects.
        foreach (IMsg msg in msgs) {
          long pos = PositionHelper.CombinePosition(msg.Position.PositionId, msg.Position.Offset);
          Logging.Write(msg.Message, msg.Position.ObjectGuid, msg.Position.ProjectHandle, pos, msg.Position.Length, msg.Severity, MessageCatModuleTree.Inst);
        }

        lo.ProgressCallback.NextTask("", 0, "");
      }

      stopWatch.Stop();

      // This total covers the whole of Scan, including writing the messages, whereas the inner
      // timing covers only the read.
      Logging.Log("Updated Module Declarations took: " + GenH.FormatTimespan(stopWatch.Elapsed), MessageCatModuleTree.Inst);
    }
  }
}
