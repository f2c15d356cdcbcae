/*
 * Provides the two view factories the host frame uses to build the breakpoint list view and the
 * call stack view. Each factory reports a localized name and description and an icon from the
 * plugin's resources, and Create returns a new view. The static TypeGuid reads the class's own
 * TypeGuid attribute. Other code, such as the perspective initializer, passes that identifier to
 * the frame to open a view.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using System.Reflection;

namespace PELTELOR.ElreVia.Breakpoints
{
    [TypeGuid("{DF48A931-91FB-4e9e-B733-A80EEE0654BA}")]
    public class BreakpointViewFactory : IViewFactory
    {
        #region IViewFactory Members

        /// <summary>
        /// Returns the small icon, so both icon sizes come from the same resource.
        /// </summary>
        public Icon LargeIcon
        {
            get
            {
                return this.SmallIcon;
            }
        }

        public string Description
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BreakpointViewFactoryDescription");
            }
        }

        public IView Create()
        {
            return new BreakpointView();
        }

        /// <summary>
        /// Reads the same resource key as Description, so Name and Description show the same text.
        /// </summary>
        public string Name
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BreakpointViewFactoryDescription");
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.Breakpoints.Resources.BreakpointViewSmall.ico");
            }
        }

        /// <summary>
        /// Found by reflection on each read. It returns Guid.Empty only when the cast to
        /// TypeGuidAttribute[] yields null.
        /// </summary>
        public static Guid TypeGuid
        {
            get
            {
                TypeGuidAttribute[] attribs = typeof(BreakpointViewFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false) as TypeGuidAttribute[];
                if (null != attribs)
                    return attribs[0].Guid;

                return Guid.Empty;
            }
        }
        #endregion
    }

    /// <summary>
    /// Follows the same pattern as BreakpointViewFactory, using the call stack view with its own
    /// resource key and icon.
    /// </summary>
    [TypeGuid("{3060F8FC-A541-4840-A60F-3E4CF3FAB824}")]
    public class CallstackViewFactory : IViewFactory
    {
        #region IViewFactory Members

        public Icon LargeIcon
        {
            get
            {
                return this.SmallIcon;
            }
        }

        public string Description
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CallstackViewFactoryDescription");
            }
        }

        public IView Create()
        {
            return new CallstackView();
        }

        public string Name
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CallstackViewFactoryDescription");
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.Breakpoints.Resources.CallstackViewSmall.ico");
            }
        }

        public static Guid TypeGuid
        {
            get
            {
                TypeGuidAttribute[] attribs = typeof(CallstackViewFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false) as TypeGuidAttribute[];
                if (null != attribs)
                    return attribs[0].Guid;

                return Guid.Empty;
            }
        }
        #endregion
    }
}
