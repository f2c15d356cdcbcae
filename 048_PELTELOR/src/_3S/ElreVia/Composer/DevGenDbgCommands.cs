using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ScriptEngine;

using System.Windows.Forms;


namespace PELTELOR.ElreVia.Composer
{
  /// <summary>
  /// Kommando zum anzeigen des Dialogs, der die Platzhalter in Wildcarded Devices befüllt.
  /// </summary>
  [TypeGuid("{2F1A1D38-B8D9-4B73-824C-1737E859AA65}")]
  public class DevGenCmdShowWildcardDialog : BaseModuleCommand
  {

    /// Initializes a new DevGenCmdShowWildcardDialog instance
    public DevGenCmdShowWildcardDialog()
      : base("", Strings.DevGen_Cmd_Wildcard_Name, Strings.DevGen_Cmd_Wildcard_Desc, 0, "")
    {
    }

    /// Returns whether command should be visible or not
    public override bool IsVisible(bool bContextMenu)
    {
      // Shown only in the main menu, never in the context menu, and only while commands are
      // switched visible.
      return !bContextMenu && CommandVisibility.CommandsVisible;
    }

    /// Returns whether command can be executed or not
    public override bool Enabled
    {
      get
      {
        return Common.IsProjectLoaded(Common.PrimaryProject()) && Common.AreLibsLoaded() && !Common.IsOnline();
      }
    }

    /// <summary> 
    /// Baut den Baum des Wildcard Dialogs anhand der Informationen in newStoredHiddenDevices auf
    /// </summary>
    /// <param name="newStoredHiddenDevices">Die wiederhergestellten TransientDeviceRefs</param>
    /// <returns> Zurückgeliefert werden die Wurzelknoten der Teilbäume </returns>
    public IList<IGenDevToplevelModuleObj> BuildTree(GenDevStoredDevices newStoredHiddenDevices, IGeneratorArgs wildcardArgs)
    {
      IList<IGenDevToplevelModuleObj> returnList = new List<IGenDevToplevelModuleObj>();

      // The wildcard options file must be set before loading, as loading reads from the current
      // file.
      DevGenWildcardOptions.CurrentFile = DevGenOptions.LastSelectedWildcardOptionsFile; //Last opened file
      DevGenWildcardOptions.LoadWildcardOptions(); //Load from this file

      /// Aufbau der einzelnen Teilbäume
      IGenDevToplevelModuleObj thisOne; // ist im SubTree-Aufruf outparam
      // Each top-level module instance yields one subtree; modules whose BuildSubTree returns null
      // are left out of the dialog.
      foreach (var modInstance in GenH.GetToplevel(wildcardArgs.ProjectHandle))
      {
        thisOne = GenDevice.BuildSubTree(wildcardArgs, modInstance, newStoredHiddenDevices, new List<Pair<Guid, string>>()); 
        if (thisOne != null)
        {
          returnList.Add(thisOne);
        }
      }
      return returnList;
    }

    protected override void DoExecuteBatch(string[] arguments)
    {
      int projectHandle = Common.PrimaryProject().Handle;
      WildcardDialog dlg = null;
      IList<IGenDevToplevelModuleObj> tvUpdatedDevices = null;

      // The stored hidden devices are cleared first so that BuildTree fills them only with devices
      // of this run.
      GenDevice.StoredHiddenDevices.Clear();

      // The tree is built while the lengthy-operation progress is shown; the dialog opens only
      // after that scope has ended.
      using (LengthyOperation lo = new LengthyOperation())
      {
        IGeneratorArgs wildcardArgs = new GenArgs(projectHandle, CompileInfo.Singleton, ModuleRepository.Singleton, new GeneratorLogger(projectHandle), lo.ProgressCallback, OH.GetUndoManager(projectHandle), null);
        tvUpdatedDevices = BuildTree(GenDevice.StoredHiddenDevices, wildcardArgs);
        dlg = new WildcardDialog(tvUpdatedDevices);
      }
      if (dlg == null)
      { 
        return; 
      }

      dlg.ShowDialog(SystemInstances.FrameForm);
      // The tree devices are removed after the dialog closes, whatever the dialog result.
      GenDevice.RemoveTreeDevices(projectHandle, tvUpdatedDevices, true);
    }

  }

  /// <summary>
  /// Maintenance Kommando zum löschen aller hidden Devices
  /// </summary>
  [TypeGuid("{4DCAD734-FC5C-43C5-A2B5-596F2FF5219B}")]
  public class DevGenDbgCmdDelAllHiddenDevices : BaseModuleCommand
  {

    /// Initializes a new DevGenDbgCmdDelAllHiddenDevices instance
    public DevGenDbgCmdDelAllHiddenDevices() :
      base("", "(DEBUG) Delete all hidden/transient devices", "(DEBUG) Delete all hidden/transient devies", 0, "")
    {
    }


    /// Returns whether command should be visible or not
    public override bool IsVisible(bool bContextMenu)
    {
      return true;
    }

    /// Returns whether command can be executed or not
    public override bool Enabled
    {
      get
      {
        return true;
      }
    }


    protected override void DoExecuteBatch(string[] arguments)
    {
      int projectHandle = Common.PrimaryProject().Handle;
      // A handle of -1 is treated as no project loaded, and nothing is removed.
      if (projectHandle == -1)
      {
        return;
      }

      int count = 0;
      foreach (IMetaObjectStub mo in OH.EnumAllTS<IDeviceObject>(projectHandle))
      {
        // A device is removed only if its type is hidden, transient and a device at once.
        if (typeof(IHiddenObject).IsAssignableFrom(mo.ObjectType) && typeof(ITransientObject).IsAssignableFrom(mo.ObjectType)
          && typeof(IDeviceObject).IsAssignableFrom(mo.ObjectType))
        {
          IMetaObjectStub autoGenDevParent;
          // The auto-gen property check keeps hidden devices that were not created by the
          // generator.
          if (GenH.GetAutoGenProperty(projectHandle, mo.ObjectGuid, out autoGenDevParent) != null) //Soll wirklich per AutoGen erstellt worden sein
          {
            ((IObjectManager2)OH.OM).RemoveObjectWithoutParentCheck(projectHandle, mo.ObjectGuid);
            count++;
          }
        }
      }
      // The stored list is cleared because it may still refer to the devices just removed.
      GenDevice.StoredHiddenDevices.Clear();
      SystemInstances.Engine.MessageService.Information(String.Format("Removed {0} hidden/transient devices.", count));
    }
    
  }
}
