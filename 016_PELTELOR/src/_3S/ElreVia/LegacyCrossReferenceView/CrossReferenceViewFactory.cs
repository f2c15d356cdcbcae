using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.CrossReferenceView;

namespace PELTELOR.ElreVia.LegacyCrossReferenceView
{
    #region Attributes
    [TypeGuid("{9642A0A0-11C3-4090-998F-03CB7E33B921}")]
    #endregion
    public class CrossReferenceViewFactory : IViewFactory
    {
        #region Data
        private static readonly Type LegacyStringsType = typeof(LegacyStrings);
        #endregion

        #region IViewFactory Members

        /// <summary>
        /// Gets the (two lines) description of the View.
        /// </summary>
        public string Description
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(LegacyStringsType, "CrossRefViewFactoryDescription");
            }
        }

        /// <summary>
        /// Creates a new object of the view type.
        /// </summary>
        /// <returns></returns>
        public IView Create()
        {
            return new PELTELOR.ElreVia.CrossReferenceView.CrossReferenceView();
        }

        /// <summary>
        /// Get the name of the View.
        /// </summary>
        public string Name
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(LegacyStringsType, "CrossRefViewFactoryName");
            }
        }

        /// <summary>Gets the small sized icon of this extension.</summary>
        /// <value>An <see cref="Icon"/> instance or null.</value>
        /// <remarks>The icon is used to mark a certain extension in the user interface.</remarks>
        public Icon SmallIcon
        {
            get
            {
                // The resource name must match the embedded icon's full manifest name, namespace
                // and folder included.
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "_3S.ElreVia.CrossReferenceView.Resources.CrossRefSmall.ico");
            }
        }

        /// <summary>Gets the large sized icon of this extension.</summary>
        /// <value>An <see cref="Icon"/> instance or null.</value>
        /// <remarks>The icon is used to mark a certain extension in the user interface.</remarks>
        public Icon LargeIcon
        {
            get
            {
                // There is no separate large icon, so both sizes return the same resource.
                return SmallIcon;
            }
        }

        #endregion

        #region Component Members

        /// <summary>
        /// Gets the TypeGuid from the attribute.
        /// </summary>
        public static Guid TypeGuid
        {
            get
            {
                // Indexes element zero without a check; the TypeGuid attribute on this class must
                // stay, or this throws an IndexOutOfRangeException.
                TypeGuidAttribute attr = (TypeGuidAttribute)(typeof(CrossReferenceViewFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]);
                return attr.Guid;
            }
        }
        #endregion
    }
}
