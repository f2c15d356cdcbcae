/*
 * Registers the security screen as a view that the view framework can create. Its name,
 * description and icons come from Resources and UIHelper, and each call to Create returns a new
 * SecurityScreen.
 */
using System;
using PELTELOR.ElreVia.Core.Views;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.SecurityManager.UI;

namespace  PELTELOR.ElreVia.SecurityManager
{
    [TypeGuidAttribute("{EFAFC78B-53E0-4528-9B19-3838D7D427CC}")] // SECURITY_SCREEN_FACTORY
    public class SecurityViewFactory : IViewFactory
    {
        /// <summary>
        /// Holds the same value as the TypeGuidAttribute on the class.
        /// </summary>
        internal readonly static Guid SECURITY_SCREEN_FACTORY = new System.Guid("{EFAFC78B-53E0-4528-9B19-3838D7D427CC}");
        
        #region IViewFactory Members

        public string Description
        {
            get { return Resources.SecurityScreenDescription; }
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return UIHelper.ICON_SECURITY_SCREEN; }
        }

        public string Name
        {
            get { return Resources.SecurityScreenName; }
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return UIHelper.ICON_SECURITY_SCREEN; }
        }

        public IView Create()
        {
            // Each call returns a new screen, so the factory keeps no state.
            return new SecurityScreen();
        }
        #endregion

    }
}
