/*
 * Adds a new PlugInItem to a Component; AcceptsParent must accept the parent before Create is
 * called.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// PlugInItemFactory accepts only parent Component.
    /// </summary>
    class PlugInItemFactory : IElementFactory2
    {
        #region IElementFactory Members

        public bool AcceptsParent(object parent)
        {
            // A Package and null both return false.
            if (parent is Component)
                return true;
            else
                return false;
        }

        public object Create(object parent)
        {
            // Created as it is and passed to AddObject on the cast parent; the returned object is
            // the same instance that was added.
            PlugInItem plugIn = new PlugInItem();
            ((Component)parent).AddObject(plugIn);
           
            return plugIn;
        }

        public string Name
        {
            get { return FactoryStrings.PlugInItemFactoryName; }
        }

        public string Description
        {
            get { return FactoryStrings.PlugInItemFactoryDescpription; }
        }

        public Icon Icon
        {
            // Supplies a resource icon, unlike the profile factories.
            get { return global::PELTELOR.ElreVia.PackageManagement.Properties.Resources.plugIn; }
        }

        public FactoryCategory Category
        {
            get { return FactoryCategory.Component; }
        }

        public bool Enabled
        {
            get
            {
                // Fixed at true.
                return true;
            }
        }

        #endregion


    }
}
