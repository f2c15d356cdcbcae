/*
 * Defines visual-editor commands that each supply menu and toolbar metadata (name, description,
 * tooltip, icon, category) and a batch entry point, ExecuteBatch, registered under a two-word
 * BATCH_COMMAND. Enabled, IsVisible and Checked are recomputed on every query from the currently
 * open editor, which VisualCommandHelper or the frame's front editor view provides. ExecuteBatch
 * finds the target editor the same way and hands the work to it or to a dialog: refreshing toolbox
 * items, updating frame parameters for the current object or for a list of objects, grouping and
 * ungrouping selected elements, toggling keyboard usage, and removing unsupported target visu
 * light properties. The two frame-parameter commands use the same settings key, so they share the
 * dialog's saved position and state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using System.Drawing;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.VisualEditor
{
  /// <summary>
  /// Asks the first open toolbox view to rebuild its items for the visual editor currently being
  /// edited.
  /// </summary>
  [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
  [TypeGuid("{9EF5E7A1-8C81-456E-966D-73DD73379102}")]
  public class UpdateToolboxContentCommand : IStandardCommand
  {
    public string[] CreateBatchArguments()
    { return new string[0]; }
    public string ToolTipText { get { return Description; } }
    /// <summary>
    /// Hidden in context menus; otherwise shown only while a visual editor is open. Enabled uses
    /// the same condition.
    /// </summary>
    public bool IsVisible(bool bContextMenu) { return !bContextMenu && VisualCommandHelper.CurrentlyOpenVisualEditor; }
    public System.Drawing.Icon LargeIcon { get { return SmallIcon; } }
    public string Description { get { return _resourceMgr.GetString("UpdateToolbox_Description"); } }
    public string Name { get { return _resourceMgr.GetString("UpdateToolbox_Name"); } }
    public bool Enabled { get { return VisualCommandHelper.CurrentlyOpenVisualEditor; } }
    public void ExecuteBatch(string[] arguments)
    {
      // Looks for the editor in three steps: the editor inside a compound editor, then the inner
      // editor of a compound editor in front, then a plain visual editor in front. Each later step
      // runs only if the earlier ones found nothing.
      VisualEditor visEdit = VisualCommandHelper.CurrentOpenVisualEditorWithinCompound;
      if (visEdit == null)
      {
        if (SystemInstances.Engine.Frame.EditorViewInFront is CompoundVisualEditor)
          visEdit = (VisualEditor)((CompoundVisualEditor)SystemInstances.Engine.Frame.EditorViewInFront).VisualEditor;
        if (visEdit == null && SystemInstances.Engine.Frame.EditorViewInFront is VisualEditor)
          visEdit = (VisualEditor)SystemInstances.Engine.Frame.EditorViewInFront;
      }
      if (visEdit != null)
      {
        IView[] views = SystemInstances.Engine.Frame.GetViews(Guids.ToolboxViewFactory);
        Debug.Assert(views != null);
        // Array.Copy converts the views one by one into an IToolBoxView array, because
        // InvalidateItems is declared on the toolbox interface.
        IToolBoxView[] toolboxViewinst = new IToolBoxView[views.Length];
        Array.Copy(views, toolboxViewinst, views.Length);
        // Only the first toolbox view is refreshed. With no toolbox view open the command does
        // nothing.
        if (toolboxViewinst.Length > 0)
        {
          toolboxViewinst[0].InvalidateItems((IHasToolBoxItems)visEdit);
        }
      }
    }
    public void AddedToUI() {}

    public System.Drawing.Icon SmallIcon { get { return null; } }

    /// <summary>
    /// Each instance creates its own resource manager over the Strings resources. Name and
    /// Description look up their keys again on every call.
    /// </summary>
    private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));
    public void RemovedFromUI() {}
    public Guid Category { get { return VisualEditorCommandCategory.Guid; } }
    private static readonly string[] BATCH_COMMAND = new string[] { "visual", "updatetoolbox" };

    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }
  }

  /// <summary>
  /// Opens the frame-parameter update dialog for the object shown in the active compound visual
  /// editor.
  /// </summary>
  [AssociatedOnlineHelpTopic("core_Visualization.chm::/Update_frame_parameters_in_device.htm")]
  [TypeGuid("{219BB226-08D1-428D-95CE-FC83379C8839}")]
  public class UpdateFrameParametersInCurrentVisualizaton : IStandardCommand
  {
    private static readonly string[] BATCH_COMMAND = new string[] { "visual", "updateframeparameterscurrent" };

    public string[] CreateBatchArguments()
    { return new string[0]; }

    public void AddedToUI() {}
    public void RemovedFromUI() {}

    public Guid Category { get { return VisualEditorCommandCategory.Guid; } }
    /// <summary>
    /// The menu text embeds the dotted full name of the active compound editor's object, so it
    /// changes with the front editor. With no compound editor active, Strings.None is used instead,
    /// for example giving the pattern filled with that placeholder.
    /// </summary>
    public string Name
    {
      get
      {
        CompoundVisualEditor compVisEditor = VisualCommandHelper.CurrentOpenCompoundVisualEditorActive;
        string pouName;
        if (compVisEditor != null)
          pouName = SystemInstances.ObjectMgr.GetDottedFullName(compVisEditor.ProjectHandle, compVisEditor.ObjectGuid);
        else
          pouName = Strings.None;
        return String.Format(Strings.UpdateFrameParametersCurrent_NamePattern, pouName);
      }
    }
    public string Description { get { return Strings.UpdateFrameParametersCurrent_Description; } }
    public string ToolTipText { get { return Name; } }
    public System.Drawing.Icon SmallIcon { get { return null; } }
    public System.Drawing.Icon LargeIcon { get { return SmallIcon; } }
    public bool Enabled { get { return VisualCommandHelper.CompoundVisualEditorActive; } }
    /// <summary>
    /// Shown only outside context menus, with a primary project loaded and a compound visual editor
    /// active.
    /// </summary>
    public bool IsVisible(bool bContextMenu)
    { return !bContextMenu && SystemInstances.Engine.Projects.PrimaryProject != null && VisualCommandHelper.CompoundVisualEditorActive; }
    public string[] BatchCommand { get { return BATCH_COMMAND; } }

    public void ExecuteBatch(string[] arguments)
    {
      // The dialog needs the main frame as its owner, so without a frame the command reports that
      // it cannot run in batch mode.
      if (SystemInstances.Engine.Frame == null)
        throw new BatchInteractiveException(BATCH_COMMAND);
      try
      {
        // The final argument true is passed unchanged to the dialog. Its meaning lies inside
        // UpdateFrameParametersDialog.
        UpdateFrameParametersDialog dlg = new UpdateFrameParametersDialog(
          VisualCommandHelper.CurrentOpenCompoundVisualEditorActive.ProjectHandle,
          VisualCommandHelper.CurrentOpenCompoundVisualEditorActive.ObjectGuid,
          true);
        // This key matches the one in UpdateFrameParametersInAllVisualizations, so both commands
        // restore and store the same saved dialog state.
        Guid settingsKey = new Guid("{CFDA47B4-32C3-4786-88CD-EAC308A810F3}");
        // NOTE: DialogHelper.RestoreState() has no effect here because of StartPosition == CenterParent
        //       (though it might change it and set StartPosition == Manual)
        //       We therefore need RestorePosition() to influence StartPosition and Show/Hide.
        DialogHelper.RestoreStateWithPosition(dlg, settingsKey);
        // Dialog state is stored only on OK. After OK, the property view of the editor inside the
        // compound element list is refreshed so it shows the updated values.
        if (dlg.ShowDialog(SystemInstances.FrameForm) == DialogResult.OK)
        {
          DialogHelper.StoreState(dlg, settingsKey);
          if (VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList != null)
          {
            VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList.UpdatePropertyView();
          }
        }
      }
      catch (UpdateFrameParametersNothingToDoException)
      {
        // When the dialog signals that there is nothing to update, the user sees an information
        // message instead of the dialog. The second argument is passed to the message service as
        // an identifier for the message.
        SystemInstances.MessageService.Information(Strings.UpdateFrameParameters_NothingToDo, "VisualEditor_UpdateFrameParameters_NothingToDo");
      }
    }
  }

  /// <summary>
  /// Batch-only variant that updates frame parameters for an explicit list of objects given as
  /// arguments. It is never shown in the UI and cannot build its arguments interactively.
  /// </summary>
  [TypeGuid("{071B20A3-CD40-446D-896D-857833E0E46C}")]
  [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
  public class UpdateFrameParametersInAllVisualizations : IStandardCommand
  {
    #region BatchParameterHelper

    private static readonly string[] BATCH_COMMAND = new string[] { "visual", "updateframeparametersall" };

    /// <summary>
    /// Parses and checks the batch arguments into two parallel arrays of equal length, one of
    /// project handles and one of object GUIDs.
    /// </summary>
    class CommandArguments
    {
      int[] _projHandles;
      Guid[] _objGuids;

      /// <param name="args"> Arguments: First: Count of following arguments / 2, the rest is a list
      ///   of pairs of a project handle and an object GUID
      /// </param>
      public CommandArguments(string[] args)
      {
        // Example: {"2","5",guidA,"7",guidB} gives a count of 2 and an expected length of 2*2+1 =
        // 5. The pairs are read as (5, guidA) and (7, guidB).
        if (args.Length < 1)
          throw new BatchTooFewArgumentsException(BATCH_COMMAND, args.Length, 1);
        int iApoCount;
        // ushort.Parse limits the pair count to 0..65535 and rejects negative numbers. A parse
        // failure is reported against argument index 0. A count of 0 accepts just {"0"} and
        // produces empty arrays.
        try { iApoCount = ushort.Parse(args[0]); }
        catch
        { 
          throw new BatchWrongArgumentTypeException(BATCH_COMMAND, 0, "ushort");
        }
        // The length must match exactly. Too few arguments and too many arguments are reported as
        // separate batch errors, each with the expected count.
        int iArgCount = (iApoCount * 2) + 1;
        if (args.Length < iArgCount)
          throw new BatchTooFewArgumentsException(BATCH_COMMAND, args.Length, iArgCount);
        if (args.Length > iArgCount)
          throw new BatchTooManyArgumentsException(BATCH_COMMAND, args.Length, iArgCount);
        List<int> projHandles = new List<int>();
        List<Guid> objGuids = new List<Guid>();
        for (int iApo = 0; iApo < iApoCount; ++iApo)
        {
          bool inGuid = false;
          try 
          {
            // For pair iApo, the handle is at index 2*iApo+1 and the GUID at 2*iApo+2. For
            // example, pair 1 uses indices 3 and 4.
            projHandles.Add(int.Parse(args[(2 * (iApo + 1)) - 1]));
            // inGuid records whether the handle was already parsed. The error can then name the
            // index of the argument that failed, either 2*iApo+1 for the handle or 2*iApo+2 for
            // the GUID, and the expected type.
            inGuid = true;
            objGuids.Add(new Guid(args[2 * (iApo + 1)]));
          }
          catch
          {
            throw new BatchWrongArgumentTypeException(BATCH_COMMAND, (2 * (iApo + 1)) - (inGuid ? 0 : 1), inGuid ? "Guid" : "int");
          }
        }
        // Both lists gain exactly one entry per loop pass or the loop throws, so a size mismatch
        // would mean an internal inconsistency.
        if (projHandles.Count != objGuids.Count)
          throw new BatchExecutionException(BATCH_COMMAND, "Internal error");
        _projHandles = projHandles.ToArray();
        _objGuids = objGuids.ToArray();
      }

      public int Count
      {
        get
        {
          Debug.Assert(_projHandles.Length == _objGuids.Length);
          return _projHandles.Length;
        }
      }
      public int ProjectHandle(int iIndex) { return _projHandles[iIndex]; }
      public Guid ObjectGuid(int iIndex)   { return _objGuids[iIndex];    }
      public int[] ProjectHandles { get { return _projHandles; } }
      public Guid[] ObjectGuids   { get { return _objGuids; }    }
    }
    #endregion BatchParameterHelper

    /// <summary>
    /// Throws because the command's arguments cannot be built from the UI. This matches IsVisible
    /// always returning false.
    /// </summary>
    public string[] CreateBatchArguments()
    {
      throw new Exception("The method or operation is not implemented yet for interactive use.");
    }
    public void AddedToUI() { }
    public void RemovedFromUI() { }
    public Guid Category { get { return VisualEditorCommandCategory.Guid; } }
    public string Name { get { return Strings.UpdateFrameParametersAll_Name; } }
    public string Description { get { return Strings.UpdateFrameParametersAll_Description; } }
    public string ToolTipText { get { return Name; } }
    public System.Drawing.Icon SmallIcon { get { return null; } }
    public System.Drawing.Icon LargeIcon { get { return SmallIcon; } }
    public bool Enabled { get { return true; } }
    public bool IsVisible(bool bContextMenu) { return false; }
    public string[] BatchCommand { get { return BATCH_COMMAND; } }

    /// <summary>
    /// Arguments are parsed before the try block, so argument errors reach the batch caller instead
    /// of being swallowed.
    /// </summary>
    public void ExecuteBatch(string[] arguments)
    {
      if (SystemInstances.Engine.Frame == null)
        throw new BatchInteractiveException(BATCH_COMMAND);
      CommandArguments args = new CommandArguments(arguments);
      try
      {
        UpdateFrameParametersDialog dlg = new UpdateFrameParametersDialog(args.ProjectHandles, args.ObjectGuids, true);
        Guid settingsKey = new Guid("{CFDA47B4-32C3-4786-88CD-EAC308A810F3}");
        // NOTE: DialogHelper.RestoreState() has no effect here because of StartPosition == CenterParent
        //       (though it might change it and set StartPosition == Manual)
        //       We therefore need RestorePosition() to influence StartPosition and Show/Hide.
        DialogHelper.RestoreStateWithPosition(dlg, settingsKey);
        // The dialog result is ignored. Unlike the single-object command, the state is stored even
        // when the dialog is cancelled.
        dlg.ShowDialog(SystemInstances.FrameForm);
        DialogHelper.StoreState(dlg, settingsKey);
      }
      catch (UpdateFrameParametersNothingToDoException)
      {
      }
    }
  }

  /// <summary>
  /// Groups the elements selected in the visual editor into one group element.
  /// </summary>
  [AssociatedOnlineHelpTopic("core.VisualCommands.VisualCommands.chm::/Group.htm")]
  [TypeGuid("{42BEA518-F57D-4e91-9D13-60E3F161CD70}")]
  public class GroupVisualElementsCommand : IStandardCommand
  {
    private static readonly string[] BATCH_COMMAND = new string[] { "visual", "groupelements" };

    public string[] CreateBatchArguments()
    { return new string[0]; }

    public void AddedToUI() {}
    public void RemovedFromUI() {}

    public Guid Category { get { return VisualEditorCommandCategory.Guid; } }
    public string Name { get { return Strings.GroupVisualElements_Name; } }
    public string Description { get { return Strings.GroupVisualElements_Description; } }
    public string ToolTipText { get { return Name; } }
    public System.Drawing.Icon SmallIcon
    {
      get { return SystemInstances.Engine.ResourceManager.GetIcon(
        GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.GroupElementsSmall.ico"); }
    }
    public System.Drawing.Icon LargeIcon { get { return SmallIcon; } }
    /// <summary>
    /// Enabled only with at least two selected elements that all share the same nested element
    /// parent, for example two elements inside the same group but not one inside and one outside.
    /// </summary>
    public bool Enabled
    {
      get
      {
        VisualEditor view = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
        if (view != null && view.SelectionCount > 1 && view.HasSameNestedElementParent())
          return true;
        return false;
      }
    }
    public bool IsVisible(bool bContextMenu) { return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu); }
    public string[] BatchCommand { get { return BATCH_COMMAND; } }

    /// <summary>
    /// Does not repeat the Enabled checks. With no editor it does nothing, and otherwise it leaves
    /// grouping to the editor.
    /// </summary>
    public void ExecuteBatch(string[] arguments)
    {
      VisualEditor view = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
      if (view != null)
        view.GroupSelectedElements();
    }
  }

  /// <summary>
  /// Splits the selected group elements back into their members.
  /// </summary>
  [AssociatedOnlineHelpTopic("core.VisualCommands.VisualCommands.chm::/ungroup.htm")]
  [TypeGuid("{CDB9D5F2-91F6-4e67-B031-A27F5D6ABC7E}")]
  public class UngroupVisualElementsCommand : IStandardCommand
  {
    private static readonly string[] BATCH_COMMAND = new string[] { "visual", "ungroupelements" };

    public string[] CreateBatchArguments()
    { return new string[0]; }

    public void AddedToUI() {}
    public void RemovedFromUI() {}

    public Guid Category { get { return VisualEditorCommandCategory.Guid; } }
    public string Name { get { return Strings.UngroupVisualElements_Name; } }
    public string Description { get { return Strings.UngroupVisualElements_Description; } }
    public string ToolTipText { get { return Name; } }
    public System.Drawing.Icon SmallIcon
    {
      get { return SystemInstances.Engine.ResourceManager.GetIcon(
        GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.UngroupElementsSmall.ico"); }
    }
    public System.Drawing.Icon LargeIcon { get { return SmallIcon; } }
    public bool Enabled
    {
      get
      {
        // The selection comes from SelectionHelper, not from the editor that ExecuteBatch later
        // uses.
        IVisualElem[] selElems = VisualCommandHelper.SelectionHelper.SelectedElementsIf;
        // A null or empty selection disables the command. Otherwise the scan stops at the first
        // selected element that counts as a group, with the second IsGroupElement argument set to
        // true.
        if (selElems == null || selElems.Length == 0)
          return false;
        foreach (IVisualElem elem in selElems)
          if (Utilities.IsGroupElement(elem, true))
            return true;
        return false;
      }
    }
    public bool IsVisible(bool bContextMenu) { return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu); }
    public string[] BatchCommand { get { return BATCH_COMMAND; } }

    public void ExecuteBatch(string[] arguments)
    {
      VisualEditor view = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
      if (view != null)
        view.UngroupSelectedGroups();
    }
  }

  /// <summary>
  /// Toggle command that switches keyboard usage on and off in the visual editor inside the active
  /// compound editor.
  /// </summary>
  [AssociatedOnlineHelpTopic("core.VisualCommands.VisualCommands.chm::/activate_keyboard_usage.htm")]
  [TypeGuid("{E4C98A2E-D47A-4e78-9FC5-3E63ABFAC7FF}")]
  public class ActivateKeyboardUsageCommand : IToggleCommand
  {
    private static readonly string[] BATCH_COMMAND = new string[] { "visual", "activatekeyboardusage" };

    #region IToggleCommand

    public bool RadioCheck { get { return false; } }
    /// <summary>
    /// The check mark mirrors the editor's KeyboardUsageActive flag and is cleared when no suitable
    /// editor is open.
    /// </summary>
    public bool Checked
    {
      get
      {
        return (EditorIf != null) && EditorIf.KeyboardUsageActive;
      }
    }

    #endregion

    public string[] CreateBatchArguments()
    { return new string[0]; }

    #region implementing IStandardCommand

    #region AddedToUI/RemovedFromUI

    public void AddedToUI() { }
    public void RemovedFromUI() { }

    #endregion

    public Guid Category { get { return VisualEditorCommandCategory.Guid; } }
    public string Name { get { return Strings.ActivateKeyboardUsageCommand_Name; } }
    public string Description { get { return Strings.ActivateKeyboardUsageCommand_Description; } }
    public string ToolTipText { get { return Strings.ActivateKeyboardUsageCommand_Tooltip; } }
    public System.Drawing.Icon SmallIcon
    {
      get { return SystemInstances.Engine.ResourceManager.GetIcon(
        GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.KeyboardUsageSmall.ico"); }
    }
    public System.Drawing.Icon LargeIcon { get { return SmallIcon; } }
    public bool Enabled { get { return VisualCommandHelper.CompoundVisualEditorActive; } }
    /// <summary>
    /// The explicit !bContextMenu keeps the command out of context menus, whatever the helper
    /// returns.
    /// </summary>
    public bool IsVisible(bool bContextMenu) { return !bContextMenu && VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu); }
    public string[] BatchCommand { get { return BATCH_COMMAND; } }
    #endregion implementing IStandardCommand

    #region implementing IBatchCommand

    /// <summary>
    /// Flips the flag on each call. With no editor it does nothing.
    /// </summary>
    public void ExecuteBatch(string[] arguments)
    {
      if (EditorIf != null)
        EditorIf.KeyboardUsageActive = !EditorIf.KeyboardUsageActive;
    }

    #endregion

    #region private stuff

    /// <summary>
    /// Returns the inner editor of the active compound editor, or null when there is no compound
    /// editor or its inner editor is not a VisualEditor, since the conversion uses as.
    /// </summary>
    private VisualEditor EditorIf
    {
      get
      {
        if (VisualCommandHelper.CurrentOpenCompoundVisualEditorActive != null 
          && VisualCommandHelper.CurrentOpenCompoundVisualEditorActive.VisualEditor != null)
        {
          VisualEditor editor = VisualCommandHelper.CurrentOpenCompoundVisualEditorActive.VisualEditor as VisualEditor;
          return editor;
        }
        return null;
      }
    }
    #endregion
  }

  /// <summary>
  /// Removes properties that a target visu light does not support from the visualization in the
  /// front editor.
  /// </summary>
  [TypeGuid("{9B42B33D-28DC-4634-B160-ED979D93AD43}")]
  [AssociatedOnlineHelpTopic("core_Visualization.chm::/Remove_notsupported_targetvisulight_properties.htm")]
  public class RemoveNotSupportedTargetVisuLightPropertiesCommand : IStandardCommand
  {
    private static readonly string[] BATCH_COMMAND = new string[] { "visual", "removenotsupportedtargetvisulightproperties" };

    public string[] CreateBatchArguments()
    { return new string[0]; }

    public void AddedToUI() {}
    public void RemovedFromUI() {}

    public Guid Category { get { return VisualEditorCommandCategory.Guid; } }
    public string Name { get { return Strings.RemoveNotSupportedTargetVisuLightProperties_Name; } }
    public string Description { get { return Strings.RemoveNotSupportedTargetVisuLightProperties_Description; } }
    public string ToolTipText { get { return Name; } }
    public System.Drawing.Icon SmallIcon
    {
      get
      {
        return SystemInstances.Engine.ResourceManager.GetIcon(GetType(),
          "PELTELOR.ElreVia.VisualEditor.Resources.Delete.ico");
      }
    }
    public System.Drawing.Icon LargeIcon { get { return SmallIcon; } }
    /// <summary>
    /// Enabled only when the command is visible outside context menus and the target visu light
    /// service, initialized for the current visual meta object, reports a target visu light.
    /// </summary>
    public bool Enabled
    {
      get
      {
        if (!VisualCommandHelper.IsVisualEditorCommandVisible(false))
          return false;
        VisualEditor visedit = EditorIf;
        if (visedit != null)
        {
          ITargetVisuLight tvl = Utilities.TargetVisuLight;
          // Initialize is called on each Enabled query before IsTargetVisuLight, so the answer
          // reflects the object currently open.
          if (tvl != null)
            tvl.Initialize(visedit.CurrentVisualMetaObject.ProjectHandle, visedit.CurrentVisualMetaObject.ObjectGuid);
          if (tvl != null && tvl.IsTargetVisuLight())
          {
            return true;
          }
        }
        return false;
      }
    }
    /// <summary>
    /// Takes the front editor view as a plain VisualEditor, or the inner editor of a front compound
    /// editor. Any other front view gives null.
    /// </summary>
    private VisualEditor EditorIf
    {
      get
      {
        VisualEditor editor = null;
        if (SystemInstances.Engine.Frame.EditorViewInFront is VisualEditor)
          editor = SystemInstances.Engine.Frame.EditorViewInFront as VisualEditor;
        if (SystemInstances.Engine.Frame.EditorViewInFront is CompoundVisualEditor)
          editor = ((CompoundVisualEditor)SystemInstances.Engine.Frame.EditorViewInFront).VisualEditor as VisualEditor;
        return editor;
      }
    }
    /// <summary>
    /// Same check as Enabled, except that it respects bContextMenu and initializes the service with
    /// the editor's own ProjectHandle and ObjectGuid instead of those of CurrentVisualMetaObject.
    /// </summary>
    public bool IsVisible(bool bContextMenu)
    {
      if (!VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu))
        return false;
      VisualEditor visedit = EditorIf;
      if(visedit != null)
      {
        ITargetVisuLight tvl = Utilities.TargetVisuLight;
        if (tvl != null)
          tvl.Initialize(visedit.ProjectHandle, visedit.ObjectGuid);
        if (tvl != null && tvl.IsTargetVisuLight())
        {
          return true;
        }
      }
      return false;
    }

    public string[] BatchCommand { get { return BATCH_COMMAND; } }

    /// <summary>
    /// Does not check the target visu light condition again. It only needs an editor in front and
    /// leaves the removal to that editor.
    /// </summary>
    public void ExecuteBatch(string[] arguments)
    {
      VisualEditor visedit = EditorIf;
      if (visedit != null)
      {
        visedit.RemoveNotSupportedTargetVisuLightProperties();
      }
    }
  }
}
