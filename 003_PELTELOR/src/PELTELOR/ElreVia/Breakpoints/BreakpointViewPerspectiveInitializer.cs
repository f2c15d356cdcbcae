/*
 * Opens the breakpoint view when the perspective named Online is set up, and keeps the breakpoint
 * and call stack views open in that perspective. For a null perspective, or one with any other
 * name, it opens nothing and keeps nothing open.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Breakpoints
{
    [TypeGuid("{9CBB7128-2EE2-4A67-985B-731DAC86FCB6}")]
    public class BreakpointViewPerspectiveInitializer : IPerspectiveInitializer
    {
        #region IPerspectiveInitializer Member

        public void InitializePerspective(IPerspective perspective, IViewInfo[] recentViewInfos)
        {
            if (null != perspective && perspective.Name == "Online")
            {
                APEnvironment.Engine.Frame.OpenView(BreakpointViewFactory.TypeGuid, null);
            }
        }

        /// <summary>
        /// This is an iterator, so the view is opened only when a caller enumerates the result, and
        /// not at all if the result is never enumerated.
        /// </summary>
        public IEnumerable<IView> OpenViews(IPerspective perspective)
        {
            if (null != perspective && perspective.Name == "Online")
            {
                yield return APEnvironment.Engine.Frame.OpenView(BreakpointViewFactory.TypeGuid, null);
            }
        }

        public bool ShouldRemainOpen(IPerspective perspective, IView view)
        {
            if (null != perspective && perspective.Name == "Online")
            {
                if (view is BreakpointView)
                    return true;
                if (view is CallstackView)
                    return true;
            }
            return false;
        }
        #endregion
    }
}
