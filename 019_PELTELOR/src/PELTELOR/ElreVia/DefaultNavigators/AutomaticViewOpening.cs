/*
 * Two perspective initializers decide which navigator views open when a perspective is selected
 * and which survive a switch to another perspective. For each initializer, InitializePerspective
 * reopens recently shown views whose factory GUID belongs to its set, OpenViews yields the default
 * views, and ShouldRemainOpen keeps a view only when the frame reports view info naming one of
 * those factories. All three methods compare against the same static factory GUIDs.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.DefaultNavigators
{
  #region AutomaticViewOpening
  #region NavigatorViewPerspectiveInitializer
  /// <summary>
  /// Reopens navigator views from this plugin when the online perspective is selected.
  /// </summary>
  [TypeGuid("{C6ECD42D-AD40-4C5C-933E-6B04C78560A6}")]
  public class NavigatorViewPerspectiveInitializer : IPerspectiveInitializer
  {
    #region Members
    /// <summary>
    /// A recent view from either factory is reopened, and an open view from either factory may stay
    /// open.
    /// </summary>
    static readonly Guid GUID_POUSNAVIGATORFACTORY = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");
    static readonly Guid GUID_DEVICENAVIGATORFACTORY = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");
    #endregion
    
    
    
    #region Implementation of IPerspectiveInitializer
    public void InitializePerspective(IPerspective perspective, IViewInfo[] recentViewInfos)
    {
      if (perspective == null)
        return;

      // String == is ordinal and case-sensitive, so only a perspective named exactly "Online"
      // restores views.
      if (perspective.Name == "Online") {
        foreach (IViewInfo viewInfo in recentViewInfos) {
          // Each matching entry triggers its own OpenView call on the factory GUID, not on the
          // recorded view; entries from other factories are skipped.
          if (viewInfo.FactoryGuid == GUID_POUSNAVIGATORFACTORY)
            APEnvironment.Engine.Frame.OpenView(GUID_POUSNAVIGATORFACTORY, null);
          else if (viewInfo.FactoryGuid == GUID_DEVICENAVIGATORFACTORY)
            APEnvironment.Engine.Frame.OpenView(GUID_DEVICENAVIGATORFACTORY, null);
        }
      }
    }

    /// <summary>
    /// Returns the views that should be opened by default when this perspective is selected.
    /// </summary>
    public System.Collections.Generic.IEnumerable<IView> OpenViews(IPerspective perspective)
    {
      // No views open by default, so the online navigators appear only through
      // InitializePerspective.
      yield break;
    }

    /// <summary>
    /// Determines whether a view should remain open when another perspective is selected.
    /// </summary>
    public bool ShouldRemainOpen(IPerspective perspective, IView view)
    {
      // Switching to "HMI" closes every view this initializer handles; for any other target, only
      // views from the two factories stay open.
      if (perspective.Name == "HMI")
        return false;
      // View info is reachable only through IFrame5, so on a frame without it, or when no info is
      // found, the answer is false.
      IFrame5 frame5 = APEnvironment.Engine.Frame as IFrame5;
      IViewInfo viewInfo = frame5 == null ? null : frame5.GetViewInfo(view);
      return viewInfo != null
          && (viewInfo.FactoryGuid == GUID_POUSNAVIGATORFACTORY || viewInfo.FactoryGuid == GUID_DEVICENAVIGATORFACTORY);
    }
    #endregion
  }
  #endregion

  #region HMIViewPerspectiveInitializer
  /// <summary>
  /// Automatically opens HMI views when the perspective is selected.
  /// </summary>
  [TypeGuid("{0D762EA2-EE52-49DA-BE73-733125DEF5D4}")]
  public class HMIViewPerspectiveInitializer : IPerspectiveInitializer
  {
    #region Members
    /// <summary>
    /// ShouldRemainOpen recognises all four factories, while InitializePerspective and OpenViews
    /// open only the first three.
    /// </summary>
    static readonly Guid GUID_HMIVISUALIZATIONSNAVIGATORFACTORY = new Guid("{163DE20D-EA47-47BD-A24F-F1F15B7C78B9}");
    static readonly Guid GUID_HMIFEATURESNAVIGATORFACTORY = new Guid("{19F2A202-F945-4F96-A8E0-2DD63C6F97EE}");
    static readonly Guid GUID_HMIDATASOURCESNAVIGATORFACTORY = new Guid("{9F1BFF80-59CD-47DC-B4D0-C8C4F386CF1F}");
    static readonly Guid GUID_HMIPROGRAMMINGNAVIGATORFACTORY = new Guid("{348B44DE-D995-4E78-83E0-1ADF258144A2}");
    #endregion

    #region Implementation of IPerspectiveInitializer
    /// <summary>
    /// Reopens the recently shown HMI navigator views.
    /// </summary>
    public void InitializePerspective(IPerspective perspective, IViewInfo[] recentViewInfos)
    {
      if (perspective == null)
        return;

      if (perspective.Name == "HMI" || perspective.Name == "HMIOnline")
      {
        foreach (IViewInfo viewInfo in recentViewInfos)
          if (viewInfo.FactoryGuid == GUID_HMIVISUALIZATIONSNAVIGATORFACTORY)
            APEnvironment.Engine.Frame.OpenView(GUID_HMIVISUALIZATIONSNAVIGATORFACTORY, null);
          else if (viewInfo.FactoryGuid == GUID_HMIFEATURESNAVIGATORFACTORY)
            APEnvironment.Engine.Frame.OpenView(GUID_HMIFEATURESNAVIGATORFACTORY, null);
          else if (viewInfo.FactoryGuid == GUID_HMIDATASOURCESNAVIGATORFACTORY)
            APEnvironment.Engine.Frame.OpenView(GUID_HMIDATASOURCESNAVIGATORFACTORY, null);
      }
    }

    /// <summary>
    /// Returns the views that should be opened by default when this perspective is selected.
    /// </summary>
    public System.Collections.Generic.IEnumerable<IView> OpenViews(IPerspective perspective)
    {
      if (perspective != null && (perspective.Name == "HMI" || perspective.Name == "HMIOnline"))
      {
        // Because this is an iterator, each OpenView runs only as the caller advances: features
        // first, then data sources, then visualizations. A caller that stops early opens fewer
        // views.
        yield return APEnvironment.Engine.Frame.OpenView(GUID_HMIFEATURESNAVIGATORFACTORY, null);
        yield return APEnvironment.Engine.Frame.OpenView(GUID_HMIDATASOURCESNAVIGATORFACTORY, null);
        yield return APEnvironment.Engine.Frame.OpenView(GUID_HMIVISUALIZATIONSNAVIGATORFACTORY, null);
      }
    }

    /// <summary>
    /// Determines whether a view should remain open when another perspective is selected.
    /// </summary>
    public bool ShouldRemainOpen(IPerspective perspective, IView view)
    {
      // Only a target named "HMI_Backup" forces these navigators closed; for other names, the
      // factory check below decides.
      if(perspective.Name == "HMI_Backup")
        return false;
      IFrame5 frame5 = APEnvironment.Engine.Frame as IFrame5;
      IViewInfo viewInfo = frame5 == null ? null : frame5.GetViewInfo(view);
      return viewInfo != null
          && (viewInfo.FactoryGuid == GUID_HMIVISUALIZATIONSNAVIGATORFACTORY 
            || viewInfo.FactoryGuid == GUID_HMIFEATURESNAVIGATORFACTORY
            || viewInfo.FactoryGuid == GUID_HMIDATASOURCESNAVIGATORFACTORY
            || viewInfo.FactoryGuid == GUID_HMIPROGRAMMINGNAVIGATORFACTORY);
    }
    #endregion
  }
  #endregion HMIViewPerspectiveInitializer
  #endregion
}
