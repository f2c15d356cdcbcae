/*
 * Registers the CAM object type with the host's object system. It supplies the created type, a
 * localized name and description from the Strings resource, embedded small and large icons, and a
 * base name for new instances. It also supplies a wizard page whose name control doubles as the
 * object-name input. Creation returns a new CAMObject whether or not batch arguments are given,
 * and the decision on which parents are accepted is delegated to Common.AcceptsParentObject.
 */
using System;
using System.Text;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.CAMObject
{
    [TypeGuid("{A1BF52EE-F3B4-40ee-BD65-F314EDCC0066}")]
    public class CAMObjectFactory : IObjectFactory
    {
        #region Implementation

        /// <summary>
        /// One wizard page is built with the factory and returned by both WizardPage and
        /// ObjectNameControl, so the name control always belongs to that same page instance.
        /// </summary>
        private CAMWizardPage _wizard = new CAMWizardPage();

        #endregion

        #region IObjectFactory

	    public Type ObjectType
        {
            get { return typeof(CAMObject); }
        }
        
	    public string Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.CAMObject.Strings), "CamObjectName"); }
        }

	    public string Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.CAMObject.Strings), "CamObjectDescription"); }
        }

	    public Type[] EmbeddedObjectTypes
        {
            get { return null; }
        }

	    public Icon SmallIcon
        {
            get{ return APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
							"PELTELOR.ElreVia.CAMObject.Resources.CAMObjectSmall.ico");
           }
        }

	    public Icon LargeIcon
        {
            get{ return APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
				"PELTELOR.ElreVia.CAMObject.Resources.CAMObjectLarge.ico");
            }
        }

	    public string ObjectBaseName
        {
            get{ return "Cam"; }
        }

	    public Control WizardPage
        {
            get{ return _wizard;}
        }

        public Control ObjectNameControl
        {
            get { return _wizard.NameControl; }
        }

        public Guid Namespace
        {
            get { return CAMObject.NamespaceGuid; }
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            return Common.AcceptsParentObject(parentObject);
        }

        /// <summary>
        /// Batch arguments are ignored, so batch creation yields the same default object as the
        /// interactive path.
        /// </summary>
        public IObject Create(string[] stBatchArguments)
        {
            return Create();
        }

        public IObject Create()
        {
            return new CAMObject();
        }

	    /// <summary>
	    /// Nothing is done here with the project handle or the new object's guid.
	    /// </summary>
	    public void ObjectCreated(int nProjectHandle, System.Guid guidObject)
        {
        }

    #endregion
    }
}
