/*
 * Stores the HMI perspective flag in both the project and user options, and falls back to the user
 * value when no primary project is open. It can also read the flag for any project from the option
 * data serialized into that project's workspace object. Each access resolves the subkey afresh
 * from its option root.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.WorkspaceObject;

namespace PELTELOR.ElreVia.DefaultNavigators
{
  internal abstract class OptionHelper
  {
    private const string SUB_KEY = "{01976BC1-BA98-4A4D-98A8-EADC3C949CF8}}";

    private const string USE_HMI_PERSPECTIVE = "UseHmiPerspective";
    private const string POUS_ACTIVE = "PousActive";

    #region Static helpers

    internal static void SetHmiPerspectiveProjectOption(IMetaObject moWorkspace, bool value)
    {
      if (moWorkspace == null)
        throw new ArgumentNullException("moWorkspace");
      if (!(moWorkspace.Object is IWorkspaceObject))
        throw new ArgumentException("moWorkspace");
      IWorkspaceObject workspaceObject = (IWorkspaceObject)moWorkspace.Object;

      // The flag is set before saving, so the serialized project options already hold the new
      // value.
      UseHmiPerspective = value;

      ChunkedMemoryStream stream = new ChunkedMemoryStream();
      APEnvironment.OptionStorage.Save(OptionRoot.Project, stream);
      // The whole project option root is written into the workspace object, not just this flag.
      workspaceObject.OptionData = stream.ToArray();
    }

    internal static bool IsProjectUsingHMIPerspective(int projectHandle)
    {
      IWorkspaceObject workspaceObject = null;
      // A project without a workspace object or without option data counts as not using the HMI
      // perspective.
      if (APEnvironment.ObjectMgr.ExistsObject(projectHandle, AbstractViewCommand.GUID_WORKSPACEOBJECT))
        workspaceObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, AbstractViewCommand.GUID_WORKSPACEOBJECT).Object as IWorkspaceObject;
      if (workspaceObject == null || workspaceObject.OptionData == null)
        return false;
      ChunkedMemoryStream stream = new ChunkedMemoryStream(workspaceObject.OptionData);

      IOptionKey optionKey = null;
      // Option data that fails to load is ignored and gives false rather than an exception.
      try
      {
        optionKey = APEnvironment.OptionStorage.Load(stream);
      }
      catch { }

      if (optionKey != null && optionKey.CreateSubKey(SUB_KEY).HasValue(USE_HMI_PERSPECTIVE, typeof(bool)))
        return (bool)optionKey.CreateSubKey(SUB_KEY)[USE_HMI_PERSPECTIVE];
      return false;
    }
    #endregion

    #region Properties

    public static bool UseHmiPerspective
    {
      get
      {
        // With a primary project open, the project option decides: if the project value is unset
        // and the user value is true, the result is false.
        if (APEnvironment.Engine.Projects.PrimaryProject != null)
          return OptionKey.HasValue(USE_HMI_PERSPECTIVE, typeof(bool))
              && (bool)OptionKey[USE_HMI_PERSPECTIVE];
        return UseHmiPerspectiveUser;
      }
      set
      {
        // Project
        OptionKey[USE_HMI_PERSPECTIVE] = value;
        // User
        UseHmiPerspectiveUser = value;
      }
    }

    internal static bool UseHmiPerspectiveUser
    {
      get
      {
        return OptionKeyUser.HasValue(USE_HMI_PERSPECTIVE, typeof(bool))
            && (bool)OptionKeyUser[USE_HMI_PERSPECTIVE];
      }
      set
      {
        OptionKeyUser[USE_HMI_PERSPECTIVE] = value;
      }
    }

    public static bool PousActive
    {
      get
      {
        // PousActive exists only in the user options and reads as false until it is set.
        return OptionKeyUser.HasValue(POUS_ACTIVE, typeof(bool))
            && (bool)OptionKeyUser[POUS_ACTIVE];
      }
      set
      {
        OptionKeyUser[POUS_ACTIVE] = value;
      }
    }
    #endregion

    #region Option Keys

    static IOptionKey OptionKey
    {
      get
      {
        return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(SUB_KEY);
      }
    }

    static IOptionKey OptionKeyUser
    {
      get
      {
        return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY);
      }
    }
    #endregion
  }
}
