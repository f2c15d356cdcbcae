/*
 * Provides the command, run from the UI or as the batch command "textlist createglobaltextlist"
 * with no arguments, that adds the project's global text list. ExecuteBatch looks up an object
 * under a fixed GUID in the primary project. Only when that lookup throws does it create and add a
 * new global text list, then save all editors and refresh the visualizations. Both visibility and
 * execution stop when the project-specific no-pool-objects setting is on.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;
using PELTELOR.ElreVia.NavigatorControl;

namespace PELTELOR.ElreVia.TextList
{
  /// <summary>
  /// Creates the global text list.
  /// </summary>
  /// <remarks>
  /// Important note for reusing this command: After creating the text-list object, the project must be saved.
  /// </remarks>
  [TypeGuid("{3B079581-EC53-400c-88CB-79E702354D5B}")]
  [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_create_global_text_list.htm")]
  [AssociatedOnlineHelpTopic("core.Textlist.Textlistcommands.chm::/Create_Global_Text_List.htm")]
  public class CreateGlobalTextListCommand : IStandardCommand
  {
    /// <summary>
    /// Fixed object GUID of the global text list; because every project uses this same GUID, an
    /// object under it marks the list as already created.
    /// </summary>
    private static readonly Guid GUID_GLOBALTEXTLISTOBJECT = new Guid("{B5430773-3042-47d6-A6D3-28650A6CE532}");
    /// <summary>
    /// Words of the batch command, also returned by BatchCommand and reported when too many
    /// arguments are passed.
    /// </summary>
    private static readonly string[] BATCH_COMMAND = new string[] { "textlist", "createglobaltextlist" };

    #region IBatchCommand members
    public string[] CreateBatchArguments()
    {
      return new string[0];
    }

    public string ToolTipText
    {
      get { return Name; }
    }
    #endregion

    #region IStandardCommand members

    public bool IsVisible(bool bContextMenu)
    {
      // Shown only where the shared visual editor rule allows it and when the project does not
      // forbid pool objects.
      return TextListCommandHelper.IsVisualEditorCommandVisible(bContextMenu) && !Utilities.GetNoPoolObjectsProjectSpecific(0, false);
    }

    public Icon LargeIcon
    {
      get { return SmallIcon; }
    }

    public string Description
    {
      get { return Strings.CreateGlobalTextList_Description; }
    }

    public string Name
    {
      get { return Strings.CreateGlobalTextList_Name; }
    }

    public bool Enabled
    {
      get { return APEnvironment.Engine.Projects.PrimaryProject != null; }
    }

    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
      {
        throw new ArgumentNullException("arguments");
      }
      if (arguments.Length > 0)
      {
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
      }
      // This is the same setting that IsVisible checks; when pool objects are disabled the command
      // quietly does nothing.
      if (Utilities.GetNoPoolObjectsProjectSpecific(0, false))
      {
        return;
      }
      // -1 stands for no primary project; the creation step checks the handle again before saving
      // and refreshing.
      int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject != null ? APEnvironment.Engine.Projects.PrimaryProject.Handle : -1;
      Debug.Assert(nProjectHandle >= 0);

      //Create the text list object.
      ITextListObject textListObject;
      try
      {
        // A successful lookup means the global text list already exists, and nothing more happens;
        // a thrown exception is what triggers creation.
        APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, CreateGlobalTextListCommand.GUID_GLOBALTEXTLISTOBJECT);
      }
      catch
      {
        try
        {
          textListObject = new GlobalTextListObject();
          APEnvironment.ObjectMgr.AddObject(nProjectHandle, Guid.Empty, CreateGlobalTextListCommand.GUID_GLOBALTEXTLISTOBJECT, textListObject, "GlobalTextList", -1);
          if (nProjectHandle >= 0)
          {
            // Saving right after adding follows the class remark that the project must be saved
            // once the text-list object exists.
            APEnvironment.Engine.EditorManager.SaveAllEditors(true);
            Utilities.UpdateVisualizations(nProjectHandle, Guid.Empty, true, false, "", "");
            Utilities.UpdateVisualManagerObjects(nProjectHandle, Guid.Empty, (GlobalTextListObject)null, true);
          }
        }
        catch
        {
          // Any failure while adding, saving or refreshing ends in this single error message
          // instead of an exception for the caller.
          string stMessage = Strings.GlobalTextListNotAvailable;
          APEnvironment.MessageService.Error(stMessage, "TextList_CreateGlobalTextListCommand_Failed");
          return;
        }
      }
    }

    public void AddedToUI()
    {
    }

    public Icon SmallIcon
    {
      get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TextList.Resources.GlobalTextListSmall.ico"); }
    }

    public void RemovedFromUI()
    {
    }

    public Guid Category
    {
      get { return TextListCommandCategory.Guid; }
    }

    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }
    #endregion
  }
}
