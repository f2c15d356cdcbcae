/*
 * A single system instance applies the HMI perspective once the UI is ready, and applies it again
 * with other flags when the main form closes. Startup subscribes UIReady, and that handler
 * subscribes MainFormClosing.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Dialogs;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DefaultNavigators
{
  #region HMIPerspectiveInitialization
  /// <summary>
  /// Activates HMI perspektive
  /// </summary>
  [TypeGuid("{E348643B-8BFE-4CE0-AD61-08AEAF8E26DA}")]
  [SystemInterface("PELTELOR.ElreVia.DefaultNavigators.StylesInitialization")]
  public class HMIPerspectiveInitialization : ISystemInstanceRequiresInitialization
  {
    private static HMIPerspectiveInitialization s_Singleton;
    
    public HMIPerspectiveInitialization()
    {
      // A second construction throws, so Singleton always returns the first instance.
      if (s_Singleton != null)
        throw new InvalidOperationException("There must be only one instance of HMIPerspectiveInitialization");
      s_Singleton = this;
    }

    #region Implementation of ISystemInstanceRequiresInitialization
    public void OnAllSystemInstancesAvailable()
    {
      APEnvironment.Engine.UIReady += new EngineStateHandler(OnUIReady);
    }
    #endregion

    #region Handling of UIReady
    void OnUIReady()
    {
      HMICommon.SetPerspective(true, false);
      
      // Removing a new delegate for the same instance and method detaches the existing
      // subscription, so this setup runs only on the first UIReady.
      APEnvironment.Engine.UIReady -= new EngineStateHandler(OnUIReady);

      if (APEnvironment.Engine.Frame is IFrame16)
        ((IFrame16)(APEnvironment.Engine.Frame)).MainFormClosing += new EventHandler(OnMainFormClosing);
    }

    void OnMainFormClosing(object sender, EventArgs e)
    {
      IFrame9 frame9 = APEnvironment.Engine.Frame as IFrame9;
      // Without IFrame9 or a perspective manager, closing proceeds without calling HMICommon.
      if (frame9 == null || frame9.PerspectiveMgr == null)
        return;
      HMICommon.SetPerspective(false, true);
    }
    #endregion

    internal static HMIPerspectiveInitialization Singleton { get { return s_Singleton; } }
  }
  #endregion
}
