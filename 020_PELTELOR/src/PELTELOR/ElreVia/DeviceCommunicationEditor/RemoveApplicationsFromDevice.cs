using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
  /// <summary>
  /// Summary description for RemoveApplicationsFromDevice.
  /// </summary>
  [TypeGuid("{F6818F3A-4BB9-43E5-98B9-F122EE191717}")]
  [SuppressMessage("AP.Patterns", "Pat002",
    Justification = "No F1 help available")]
  public class RemoveApplicationsFromDevice : IStandardCommand
  {
    #region Fields
    /// <summary>
    /// The batch keyword pair under which this command is found in scripts; renaming it breaks
    /// existing batch files.
    /// </summary>
    private static readonly string[] BATCH_COMMAND = { "devicecommunication", "removeapplications" };
    private ApplicationsPage _apppage;
    #endregion

    #region IStandardCommand Members
    /// <summary>
    /// An overview of all batch commands can be found in the documentation, page Basics | Batch Files - Definition | Command Overview
    /// Examples and a detailed description can be found in the documentation, page Professional Development | Batch Mode and 
    /// BuildTool-Mode
    /// </summary>
    /// <returns></returns>
    public string[] CreateBatchArguments()
    {
      // No arguments are needed; all applications on the page's device are removed.
      return new string[0];
    }

    public void AddedToUI()
    {
    }

    public void RemovedFromUI()
    {
    }

    public Guid Category
    {
      get { return DeviceCommunicationCommandCategory.COMMUNICATION_CATEGORY;  }
    }

    public string Name
    {
      get
      {
        return Strings.Command_RemoveApplication;
      }
    }

    public string Description
    {
      get
      {
        return this.Name;
      }
    }

    public string ToolTipText
    {
      get
      {
        return this.Name;
      }
    }

    public System.Drawing.Icon SmallIcon
    {
      get
      {
        return null;
      }
    }

    public System.Drawing.Icon LargeIcon
    {
      get
      {
        return null;
      }
    }

    public bool Enabled
    {
      get
      {
        // Always enabled; ExecuteBatch itself skips the work when no applications page is open.
        return true;
      }
    }

    public bool IsVisible(bool bContextMenu)
    {
      // Never shown in menus or toolbars, so it is reached only by its batch keyword or direct
      // invocation.
      return false;
    }

    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    public void ExecuteBatch(string[] arguments)
    {
      // Removes every application, unlike the singular-keyword command, which removes the selected
      // ones.
      if (TryToGetAppPage())
        _apppage.RemoveAllApplications();
    }

    #endregion

    #region Help functions

    private bool TryToGetAppPage()
    {
      // Looked up again on every call because the active page can change between calls.
      _apppage = ApplicationPageHelper.GetAppPage();
      return _apppage != null;
    }

    #endregion Help functions
  }
}
