/*
 * Factories that create the get and set accessor objects placed beneath a property, for both
 * wizard-driven and batch creation. AbstractAccessorFactory supplies the wizard, naming and
 * description members shared by all of them. ImplAccessorFactory builds accessors that carry an
 * implementation in a language chosen by type GUID and sit under properties inside POUs.
 * InterfaceAccessorFactory builds declaration-only accessors under properties inside interfaces,
 * and four concrete classes fix only IsGet and the display name. Batch arguments are an array
 * whose element 1 is declaration text and element 2, where used, is the implementation factory's
 * type GUID; the wizard-driven Create builds that array from the page and then follows the same
 * path.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.POUObject;

#pragma warning disable 1591
namespace PELTELOR.ElreVia.PropertyObject {
    /// <summary>
    /// Every member that reads _wizardPage depends on a subclass constructor having assigned it;
    /// the page is created once per factory instance and used for each creation through that
    /// instance.
    /// </summary>
    public abstract class AbstractAccessorFactory : IObjectFactory2 {
        /// <summary>
        /// Empty declaration block that InterfaceAccessorFactory always passes as element 1 of its
        /// batch arguments.
        /// </summary>
        protected const string DefaultInterfaceText = "VAR\r\nEND_VAR\r\n";
        protected PropertyWizardPage _wizardPage;

        public Control ObjectNameControl {
            get {
                return _wizardPage.ObjectNameControl;
            }
        }

        /// <summary>
        /// Reuses the small icon unless a subclass overrides this.
        /// </summary>
        public virtual Icon LargeIcon {
            get {
                return SmallIcon;
            }
        }

        /// <summary>
        /// IsGet selects between the get and set description resources, so each concrete factory
        /// gets the matching text without overriding this.
        /// </summary>
        public string Description {
            get {
                if (IsGet)
                    return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GetAccessorDescription");
                else
                    return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SetAccessorDescription");
            }
        }

        /// <summary>
        /// Returns the empty GUID, whereas AbstractPropertyObjectFactory returns
        /// PropertyObject.NamespaceGuid.
        /// </summary>
        public Guid Namespace {
            get {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Accessors take no follow-up action after being stored, so both creation callbacks are
        /// empty.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, Guid guidObject) {
        }

        public void ObjectCreated(int nProjectHandle, Guid guidObject, string[] stsBatchArguments) {
        }

        /// <summary>
        /// Turns the current wizard page into batch arguments and delegates to the abstract
        /// Create(string[]), so interactive and batch creation share one construction path.
        /// </summary>
        public IObject Create() {
            return Create(CreateBatchArgumentsFromWizardPage(_wizardPage));
        }

        /// <summary>
        /// Base name for the new object: "Get" when IsGet is true, otherwise "Set".
        /// </summary>
        public string ObjectBaseName {
            get {
                if (IsGet)
                    return "Get";
                else
                    return "Set";
            }
        }

        public Control WizardPage {
            get { return _wizardPage; }
        }

        /// <summary>
        /// Requires at least two arguments but copies only the implementation language (element 2,
        /// when present) onto the page; the declaration text in element 1 is not transferred here.
        /// </summary>
        public void AssignBatchArgumentsToWizardPage(Control wizardPage, string[] arguments) {
            if (wizardPage == null)
                throw new ArgumentNullException("wizardPage");

            if (arguments == null)
                throw new ArgumentNullException("stsArguments");

            if (arguments.Length < 2)
                throw new ArgumentNullException("too few arguments passed", "stsArguments");

            PropertyWizardPage page = (PropertyWizardPage)wizardPage;
            if (arguments.Length >= 3) {
                // Element 2 is parsed as a GUID, and Guid's constructor throws FormatException for
                // malformed text; the resulting factory is wrapped so the page can select its
                // language by type GUID string.
                ImplObjectFactoryEntry implObjectFactoryEntry = new ImplObjectFactoryEntry(APEnvironment.CreateImplementationObjectFactory(new Guid(arguments[2])));
                page.SelectLanguage(implObjectFactoryEntry.TypeGuidString);
            }
        }

        /// <summary>
        /// Drives the description, the base name, the IsGetAccessor flag of created objects and the
        /// opposite-kind check in AcceptsParentObject.
        /// </summary>
        public abstract bool IsGet { get; }
        public abstract IObject Create(string[] stBatchArguments);
        public abstract string Name { get; }
        public abstract Type ObjectType { get; }
        public abstract Type[] EmbeddedObjectTypes { get; }
        public abstract Icon SmallIcon { get; }
        public abstract bool AcceptsParentObject(IObject parentObject);
        public abstract string[] CreateBatchArgumentsFromWizardPage(Control wizardPage);
    }

    /// <summary>
    /// Accessors for properties that live in POUs; each carries both a declaration and an
    /// implementation.
    /// </summary>
    public abstract class ImplAccessorFactory : AbstractAccessorFactory {

        public ImplAccessorFactory() {
            _wizardPage = new PropertyWizardPage(true, true);
        }

        public override Type ObjectType {
            get {
                return typeof(PropertyAccessorObject);
            }
        }

        /// <summary>
        /// Declaration first, implementation second; PropertyAccessorObjectComparer accepts
        /// accessor types only with exactly this order.
        /// </summary>
        public override Type[] EmbeddedObjectTypes {
            get {
                return new Type[] {
                    typeof(IVarDeclObject),
                    typeof(IImplementationObject)
				};
            }
        }

        public override Icon SmallIcon {
            get {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.PropertyObject.Resources.PropertySmall.ico");
            }
        }

        /// <summary>
        /// Needs three arguments: element 1 becomes the declaration text (null is treated as empty)
        /// and element 2 names the implementation factory by type GUID.
        /// </summary>
        public override IObject Create(string[] batchArguments) {
            if (batchArguments.Length < 3) {
                throw new BatchTooFewArgumentsException(new string[] { }, batchArguments.Length, 3);
            }

            string stInterfaceText = batchArguments[1] != null ? batchArguments[1] : string.Empty;

            IImplementationObjectFactory impFactory = APEnvironment.CreateImplementationObjectFactory(new Guid(batchArguments[2]));

            PropertyAccessorObject propObj = new PropertyAccessorObject();
            if (IsGet)
                propObj.IsGetAccessor = true;
            else
                propObj.IsGetAccessor = false;

            // If no factory is found or it creates nothing, the accessor is returned without an
            // implementation and its declaration text is left untouched.
            if (impFactory != null) {
                IImplementationObject implObject = impFactory.Create();
                if (implObject != null) {
                    propObj.Implementation = implObject;

                    ((ITextVarDeclObject)propObj.Interface).TextDocument.Text = stInterfaceText;
                }
            }

            return propObj;
        }

        /// <summary>
        /// Accepts only a property object whose own parent is a POU. If the property already has
        /// exactly one child, that child must be an accessor of the opposite kind, so a property
        /// holding a Get accessor accepts only a Set factory. With no children either kind passes,
        /// and with two or more children the child check is skipped.
        /// </summary>
        public override bool AcceptsParentObject(IObject parentObject) {

            if (parentObject != null) {
                if (!Utilities.ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IPropertyObject).FullName))
                    return false;

                Guid[] childObjects = parentObject.MetaObject.SubObjectGuids;
                if (childObjects.Length == 1) {
                    IMetaObjectStub metaObjChild = APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, childObjects[0]);
                    if (metaObjChild == null)
                        return false;
                    if (!Utilities.ReflectionHelper.CheckImplementsInterface(metaObjChild.ObjectType, typeof(IPropertyAccessorObject).FullName))
                        return false;
                    IPropertyAccessorObject propRootObj = APEnvironment.ObjectMgr.GetObjectToRead(parentObject.MetaObject.ProjectHandle, childObjects[0]).Object as IPropertyAccessorObject;
                    // Example: the single child is a get accessor and this is GetAccessorFactory;
                    // both IsGet values are true, so creation is refused.
                    if (propRootObj == null || propRootObj.IsGetAccessor == IsGet)
                        return false;
                }

                // A property with no parent (empty GUID), or whose parent stub cannot be found, is
                // rejected.
                Guid guidParent = parentObject.MetaObject.ParentObjectGuid;
                if (guidParent != Guid.Empty) {
                    IMetaObjectStub metaObjParent = APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, guidParent);
                    if (metaObjParent == null)
                        return false;
                    if (!Utilities.ReflectionHelper.CheckImplementsInterface(metaObjParent.ObjectType, typeof(IPOUObject).FullName))
                        return false;

                } else 
                    return false;          

                return true;
            }
            return false;
        }

        /// <summary>
        /// Element 0 is the empty GUID as text, element 1 the page's declaration text, and element
        /// 2 the type GUID read from the TypeGuid attribute of the page's selected implementation
        /// factory; Common.TypeGuidFromPublicObject throws if that factory is null or lacks the
        /// attribute.
        /// </summary>
        public override string[] CreateBatchArgumentsFromWizardPage(Control wizardPage) {
            if (wizardPage == null) {
                throw new ArgumentNullException("wizardPage");
            }

            PropertyWizardPage propertyWizardPage = (PropertyWizardPage)wizardPage;
            return new string[] { Guid.Empty.ToString(), propertyWizardPage.InterfaceText, Common.TypeGuidFromPublicObject(propertyWizardPage.ImplementationObjectFactory).ToString() };
        }
    }

    /// <summary>
    /// Accessors for properties declared in interfaces; they hold only a declaration, so Create
    /// needs just two arguments and never touches an implementation factory.
    /// </summary>
    public abstract class InterfaceAccessorFactory : AbstractAccessorFactory {

        public InterfaceAccessorFactory() {
            _wizardPage = new PropertyWizardPage(false, true);
        }

        public override Type ObjectType {
            get {
                return typeof(InterfacePropertyAccessorObject);
            }
        }

        public override Type[] EmbeddedObjectTypes {
            get {
                return new Type[] {
                    typeof(IVarDeclObject)
				};
            }
        }

        public override Icon SmallIcon {
            get {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.PropertyObject.Resources.PropertySmall.ico");
            }
        }

        /// <summary>
        /// Element 1, or empty when null, is written straight into the accessor's text declaration.
        /// </summary>
        public override IObject Create(string[] stBatchArguments) {
            if (stBatchArguments.Length < 2) {
                throw new BatchTooFewArgumentsException(new string[] { }, stBatchArguments.Length, 2);
            }

            string stInterfaceText = stBatchArguments[1] != null ? stBatchArguments[1] : string.Empty;
           
            InterfacePropertyAccessorObject propObj = new InterfacePropertyAccessorObject();
            if (IsGet)
                propObj.IsGetAccessor = true;
            else
                propObj.IsGetAccessor = false;
            
            ((ITextVarDeclObject)propObj.Interface).TextDocument.Text = stInterfaceText;
           
            return propObj;
        }

        /// <summary>
        /// Same rules as ImplAccessorFactory.AcceptsParentObject, except that the single existing
        /// child must be an interface accessor and the property's parent must be an interface
        /// object.
        /// </summary>
        public override bool AcceptsParentObject(IObject parentObject) {

            if (parentObject != null) {
                if (!Utilities.ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IPropertyObject).FullName))
                    return false;

                Guid[] childObjects = parentObject.MetaObject.SubObjectGuids;
                if (childObjects.Length == 1) {
                    IMetaObjectStub metaObjChild = APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, childObjects[0]);
                    if (metaObjChild == null)
                        return false;
                    if (!Utilities.ReflectionHelper.CheckImplementsInterface(metaObjChild.ObjectType, typeof(IInterfacePropertyAccessorObject).FullName))
                        return false;
                    IInterfacePropertyAccessorObject propRootObj = APEnvironment.ObjectMgr.GetObjectToRead(parentObject.MetaObject.ProjectHandle, childObjects[0]).Object as IInterfacePropertyAccessorObject;
                    if (propRootObj == null || propRootObj.IsGetAccessor == IsGet)
                        return false;
                }

                Guid guidParent = parentObject.MetaObject.ParentObjectGuid;
                if (guidParent != Guid.Empty) {
                    IMetaObjectStub metaObjParent = APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, guidParent);
                    if (metaObjParent == null)
                        return false;
                    if (!Utilities.ReflectionHelper.CheckImplementsInterface(metaObjParent.ObjectType, typeof(PELTELOR.ElreVia.InterfaceObject.IInterfaceObject).FullName))
                        return false;

                } else 
                    return false;          

                return true;
            }
            return false;
        }

        /// <summary>
        /// The page's declaration text is not read: element 1 is always DefaultInterfaceText, so
        /// every interface accessor created through the wizard starts with an empty declaration
        /// block.
        /// </summary>
        public override string[] CreateBatchArgumentsFromWizardPage(Control wizardPage) {
            if (wizardPage == null) {
                throw new ArgumentNullException("wizardPage");
            }

            PropertyWizardPage propertyWizardPage = (PropertyWizardPage)wizardPage;
            return new string[] { Guid.Empty.ToString(), AbstractAccessorFactory.DefaultInterfaceText };
        }
    }

    /// <summary>
    /// The TypeGuid attribute identifies this factory; the four concrete classes differ only in
    /// IsGet and the resource key of their display name.
    /// </summary>
    [TypeGuid("{1f5a3429-d3f1-4aaf-b546-4ce655c6cee9}")]
    public class GetAccessorFactory : ImplAccessorFactory {
        public override bool IsGet {
            get { return true; }
        }

        public override string Name {
            get {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GetAccessorNameImpl");
            }
        }
    }

    [TypeGuid("{295d4b01-0a66-4d5c-8b17-65a8fcf91232}")]
    public class SetAccessorFactory : ImplAccessorFactory {
        public override bool IsGet {
            get { return false; }
        }

        public override string Name {
            get {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SetAccessorNameImpl");
            }
        }
    }

    [TypeGuid("{33c4d24f-f480-4adf-b2a3-2b15caac27ad}")]
    public class InterfaceGetAccessorFactory : InterfaceAccessorFactory {
        public override bool IsGet {
            get { return true; }
        }

        public override string Name {
            get {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GetAccessorNameItf");
            }
        }
    }

    [TypeGuid("{be50948b-63c1-4483-abde-d8b0c0dc0b13}")]
    public class InterfaceSetAccessorFactory : InterfaceAccessorFactory {
        public override bool IsGet {
            get { return false; }
        }

        public override string Name {
            get {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SetAccessorNameItf");
            }
        }
    }
}
#pragma warning restore 1591
