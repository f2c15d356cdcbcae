/*
 * Creates a MinimumProfileDependency under a Component and lists it in
 * FactoryCategory.Requirement.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// MinimumProfileDependencyFacotry accepts only parent Component.
    /// </summary>
    class MinimumProfileDependencyFacotry : IElementFactory2
    {
        #region IElementFactory Members

        public bool AcceptsParent(object parent)
        {
            // Rejects every parent except a Component, null included.
            if (parent is Component)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Relies on AcceptsParent: a Package argument makes the cast throw InvalidCastException,
        /// and a null one makes AddObject throw NullReferenceException.
        /// </summary>
        public object Create(object parent)
        {
            // No id is assigned, unlike in ComponentFactory and TargetDirectoryDefinitionFactory.
            MinimumProfileDependency dependency = new MinimumProfileDependency();
            ((Component)parent).AddObject(dependency);
           
            return dependency;
        }

        public string Name
        {
            get { return FactoryStrings.MinimumProfileDependencyFactoryName; }
        }

        public string Description
        {
            get { return FactoryStrings.MinimumProfileDependencyFactoryDescription; }
        }

        public Icon Icon
        {
            // Returns null, so this entry has no icon.
            get { return null; }
        }

        public FactoryCategory Category
        {
            get { return FactoryCategory.Requirement; }
        }

        public bool Enabled
        {
            get
            {
                return true;
            }
        }

        #endregion


    }
}
