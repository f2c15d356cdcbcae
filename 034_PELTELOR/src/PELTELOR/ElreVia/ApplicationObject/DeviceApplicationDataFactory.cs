using System;
using System.Text;
using System.Resources;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Storing;
using PELTELOR.ElreVia.Core.Components;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ApplicationObject
{
    #region Factory
    /// <summary>
    /// Factory for DeviceApplicationData. Every member returns a fixed value, and no creation step
    /// reads any input.
    /// </summary>
    [TypeGuid("{05DF4C56-3DA4-4F9F-B5AB-C8A3D668F5F3}")]
    public class DeviceApplicationDataFactory : IObjectFactory
    {
        #region IObjectFactory Members

        /// <summary>
        /// return the Guid of the namespace of the object
        /// </summary>
        public System.Guid Namespace
        {
            // Guid.Empty, the same value DeviceApplicationData.Namespace returns.
            get { return Guid.Empty; }
        }

        /// <summary>
        /// returns the Name of the object
        /// </summary>
        public string Name
        {
            get
            {
                // Looked up again on each read from the Strings resources, so a missing key shows
                // up here and not at load time.
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DeviceApplicationDataName");
            }
        }

        /// <summary>
        /// returns the Description of the object
        /// </summary>
        public string Description
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DeviceApplicationDataDescription");
            }
        }

        /// <summary>
        /// An icon in the small (16x16) size
        /// </summary>
        public Icon SmallIcon
        {

            get
            {

                // The icon is found by its full resource name, so this string must change whenever
                // the icon file or its folder is renamed.
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.ApplicationObject.Resources.DeviceApplicationDataSmall.ico");
            }

        }

        /// <summary>
        /// An icon in the large (32x32) size
        /// </summary>
        public Icon LargeIcon
        {

            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.ApplicationObject.Resources.DeviceApplicationDataLarge.ico");
            }

        }

        /// <summary>
        /// Return the WizardPage the Let the User Name the Object
        /// or null if no ObjectNameWizardPage is needed
        /// </summary>
        public Control WizardPage
        {
            get
            {
                // Null means no page is shown for naming the object.
                return null;
            }
        }

        /// <summary>
        /// Get the control that will be shown to get the object name
        /// </summary>
        public Control ObjectNameControl
        {
            get { return null; }
        }

        /// <summary>
        /// returns the base name of the Object
        /// </summary>
        public string ObjectBaseName
        {
            get
            {
                // A fixed base name. It does not depend on the language of the resource strings.
                return "DeviceApplicationData";
            }
        }

        /// <summary>
        /// Creates the Object.
        /// </summary>
        /// <returns>the new Object</returns>
        public IObject Create()
        {
            return new DeviceApplicationData();
        }

        /// <summary>
        /// An Object has been created
        /// </summary>
        /// <param name="nProjectHandle">Handle of the Project the Object was created</param>
        /// <param name="guidObject">the product - guid of the created object</param>
        public void ObjectCreated(int nProjectHandle, System.Guid guidObject)
        {

        }
        #endregion

        #region IBatchableFactory Members

        /// <summary>
        /// Create the Object. This function is the same as the Create() function.
        /// It exists for convenience
        /// </summary>
        /// <param name="stBatchArguments">the arguments from the batch command line</param>
        /// <returns>the created object</returns>
        public IObject Create(string[] stBatchArguments)
        {
            // The batch arguments are ignored, so batch creation gives the same object as
            // interactive creation.
            return Create();
        }

        /// <summary>
        /// return the Type of the object
        /// </summary>
        public Type ObjectType
        {
            get { return typeof(DeviceApplicationData); }
        }

        /// <summary>
        /// All Object Types we embed
        /// </summary>
        public Type[] EmbeddedObjectTypes
        {
            // No embedded object types, matching DeviceApplicationData.EmbeddedObjects, which is
            // also null.
            get { return null; }
        }

        #endregion
        #region IBrowsableFactory Members

        /// <summary>
        /// Returns true iff the object can be a child of our object.
        /// </summary>
        /// <param name="parentObject">The parent object.</param>
        /// <returns></returns>
        public bool AcceptsParentObject(Core.Objects.IObject parentObject)
        {
            // False for every parent. The object itself, in
            // DeviceApplicationData.AcceptsParentObject, accepts only a null parent.
            return false;
        }

        #endregion

    };

    #endregion
}
