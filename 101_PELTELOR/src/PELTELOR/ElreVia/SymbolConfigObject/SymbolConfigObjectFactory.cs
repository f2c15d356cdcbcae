/*
 * Tells the object framework how to create a symbol configuration object and where it may be
 * placed. Only application objects are accepted as parents. Once an object has been created, the
 * watcher is initialized if it has not been already. Batch arguments are ignored and creation
 * always uses the plain constructor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>
    /// Creates the symbol configuration of an application. Once one exists, the watcher hooks its
    /// generation into the compile of the application.
    /// </summary>
    [TypeGuid("{8C9F1F5D-52B4-4D7E-9F0B-2E6C8A3D1B47}")]
    public class SymbolConfigObjectFactory : IObjectFactory
    {
        public Type ObjectType
        {
            get { return typeof(SymbolConfigObject); }
        }

        public Type[] EmbeddedObjectTypes
        {
            // Null here and for the wizard page and name control means the factory supplies none
            // of them.
            get { return null; }
        }

        public Guid Namespace
        {
            // Returns the empty guid, not a distinct namespace.
            get { return Guid.Empty; }
        }

        public string Name
        {
            get { return Strings.SymbolConfigObjectName; }
        }

        public string Description
        {
            get { return Strings.SymbolConfigObjectDescription; }
        }

        public string ObjectBaseName
        {
            get { return "Symbol Configuration"; }
        }

        public Icon SmallIcon
        {
            get { return Properties.Resources.SymbolConfigSmall; }
        }

        public Icon LargeIcon
        {
            // Reuses the small icon, so both sizes show the same image.
            get { return SmallIcon; }
        }

        public Control WizardPage
        {
            get { return null; }
        }

        public Control ObjectNameControl
        {
            get { return null; }
        }

        public IObject Create()
        {
            return new SymbolConfigObject();
        }

        public IObject Create(string[] stBatchArguments)
        {
            return Create();
        }

        public void ObjectCreated(int nProjectHandle, Guid guidNewObj)
        {
            // Runs on every creation; the method name implies repeated calls are harmless.
            SymbolConfigWatcher.InitializeIfNecessary();
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            // Any parent that is not an application object is refused.
            return parentObject is IApplicationObject;
        }
    }
}
