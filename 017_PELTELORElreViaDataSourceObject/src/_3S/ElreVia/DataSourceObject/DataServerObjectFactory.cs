using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;


using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Storage;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TaskConfigUtilities;
using PELTELOR.ElreVia.DataSourceObject.Obsolete;

namespace PELTELOR.ElreVia.DataSourceObject
{
    /// <summary>
    /// Factory for DataServerObjects
    /// </summary>
    [TypeGuid("{DB30C58B-E0EC-4695-A283-200CFDFC465C}")]
    public class DataServerObjectFactory : IObjectFactory
    {
        #region IObjectFactory Members
        /// <summary>
        /// this is called after this object has been inserted into project
        /// </summary>
        /// <param name="nProjectHandle">The project handle.</param>
        /// <param name="guidObject">The guid of the created object.</param>
        /// <seealso cref="IObjectFactory.ObjectCreated"/>
        public void ObjectCreated(int nProjectHandle, System.Guid guidObject)
        {
            // The support library is inserted first, into the application resolved for the new
            // object.
            LibraryUtility.TryToInsertDataServerLibrary(nProjectHandle, Common.GetApplicationGuid(nProjectHandle, guidObject));

            // Adds program "DataServer_PRG" as task "DataServerTask" through the task
            // configuration utilities.
            try
            {
                ITaskConfigUtilities utilities = APEnvironment.CreateTaskConfigUtilities();
                utilities.Initialize(nProjectHandle, guidObject);
                utilities.AddTask("DataServer_PRG", "DataServerTask", "dataserver", 50, false);
            }
            catch
            {
                // if new task provider interface does not cover this task,
                // we explicitly add it via the device interface
                TaskUpdater updater = new TaskUpdater(nProjectHandle, guidObject);
                // Any exception from the utilities route lands here. The device interface route is
                // then tried with identical arguments, so both routes create the same task. An
                // exception thrown here propagates.
                updater.AddTask("DataServer_PRG", "DataServerTask", "dataserver", 50, false);
            }
        }

        /// <summary>
        /// Returns the name control displayed in the wizard in the last page.
        /// An object wizard starts with the instance name page, the second page consists
        /// of the type selection.
        /// </summary>
        public Control ObjectNameControl => _wizard.NameControl;

        /// <summary>
        /// Large icon of this factory
        /// </summary>
        public Icon LargeIcon => APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "_3S.ElreVia.DataSourceObject.Resources.DataServerLarge.ico");

        /// <summary>
        /// Description of this factory
        /// </summary>
        public string Description => APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DataServerObject_Description");

        /// <summary>
        /// Namespace of those objects
        /// </summary>
        /// <seealso cref="IObjectFactory.Namespace"/>
        public System.Guid Namespace => System.Guid.Empty;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="stBatchArguments">Additional parameters from batch processing
        ///		interpretation is up to the actual exending domains objects
        /// </param>
        /// <returns>The new <see cref="IObject"/> instance.</returns>
        /// <seealso cref="IObjectFactory.Create(string[])"/>
        public IObject Create(string[] stBatchArguments)
        {
            // Batch arguments are ignored, so batch and interactive creation yield the same empty
            // object.
            return Create();
        }

        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <returns>The newly created object.</returns>
        public IObject Create()
        {
            return new DataServerObject();
        }

        /// <summary>
        /// The base name for instances of such objects
        /// </summary>
        public string ObjectBaseName => "DataServer";

        /// <summary>
        /// The type of such objects.
        /// </summary>
        public Type ObjectType => typeof(DataServerObject);

        /// <summary>
        /// The type name of those objects
        /// </summary>
        public string Name => APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DataServer_Name");

        /// <summary>
        /// DataServerObject objects cannot have embedded objects
        /// </summary>
        /// <returns>Null</returns>
        /// <seealso cref="IObjectFactory.EmbeddedObjectTypes"/>
        public Type[] EmbeddedObjectTypes => null;

        /// <summary>
        /// Small icon of the object
        /// </summary>
        public Icon SmallIcon => APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "_3S.ElreVia.DataSourceObject.Resources.DataServerSmall.ico");

        /// <summary>
        /// Gets the wizard control (second page after name)
        /// </summary>
        public Control WizardPage => _wizard;

        /// <summary>
        /// Returns true if the parameter parent can become a parent object, the object is part of an compound object and should only
        /// reside on an KernelKindsAttribute.Archivable object. Any changes to this object are only enabled, if the parent object is located within
        /// an project structure.
        /// </summary>
        /// <param name="parentObject">The parent to check.</param>
        /// <returns>True, if the passed parent can become a parent object; false otherwise.</returns>
        /// <seealso cref="IGenericObject.AcceptsParentObject"/>
        public bool AcceptsParentObject(IObject parentObject)
        {
            // A null parent is always rejected.
            if (parentObject == null)
                return false;
            // From compiler 3.5.10 on, no new data server can be added anywhere. This matches the
            // structured model, which then emits only a fatal error.
            if (CompilerVersions.GE_V35_10)
                return false;

            return Common.AcceptsParentObjectDataServer(parentObject, false);
        }

        #endregion
        /// <summary>
        /// One page instance per factory. WizardPage returns it, and ObjectNameControl returns its
        /// name control.
        /// </summary>
        DataServerConfigWizardPage _wizard = new DataServerConfigWizardPage();
    }
}
