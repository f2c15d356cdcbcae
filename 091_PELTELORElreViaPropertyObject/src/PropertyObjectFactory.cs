/*
 * Factories that create property objects and then populate them with a Get and a Set accessor.
 * Create builds the property itself, holding only a declaration whose text comes from batch
 * element 1. ObjectCreated, given the project handle and the GUID of the stored property, adds the
 * two accessor children beneath it. InterfacePropertyObjectFactory serves interfaces and needs two
 * batch arguments, while PropertyObjectFactory serves POUs and GVLs and needs a third: the
 * implementation language's type GUID, used for both accessors. Subclass constructors must assign
 * the wizard page before any wizard-based member runs.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.POUObject;

#pragma warning disable 1591
namespace PELTELOR.ElreVia.PropertyObject {
    public abstract class AbstractPropertyObjectFactory : IObjectFactory2 {
        /// <summary>
        /// Assigned by each subclass constructor; ObjectNameControl, Create() and the two-argument
        /// ObjectCreated all dereference it.
        /// </summary>
        protected PropertyWizardPage _wizardPage;

        public abstract void ObjectCreated(int nProjectHandle, Guid guidObject, string[] stsBatchArguments);
        public abstract string Name { get; }
        public abstract bool AcceptsParentObject(IObject parentObject);
        public abstract string[] CreateBatchArgumentsFromWizardPage(Control wizardPage);
        /// <summary>
        /// Minimum batch array length enforced by CheckBatchArguments: 2 for interface properties,
        /// 3 for POU properties.
        /// </summary>
        protected abstract int NecessaryBatchArguments { get; }

        public Control ObjectNameControl {
            get {
                return _wizardPage.ObjectNameControl;
            }
        }

        /// <summary>
        /// Uses the same small icon resource as SmallIcon.
        /// </summary>
        public Icon LargeIcon {
            get {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.PropertyObject.Resources.PropertySmall.ico");
            }
        }

        public string Description {
            get {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyObjectDescription");
            }
        }

        public Guid Namespace {
            get {
                return PropertyObject.NamespaceGuid;
            }
        }

        /// <summary>
        /// Wizard path: batch arguments are rebuilt from the current page before delegating, so
        /// both paths reach the subclass's ObjectCreated with the same array layout.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, Guid guidObject) {
            ObjectCreated(nProjectHandle, guidObject, CreateBatchArgumentsFromWizardPage(_wizardPage));
        }

        /// <summary>
        /// Common to both subclasses: validates the length, then writes element 1 (or empty if
        /// null) into the property's text declaration. Accessors are not created here; that happens
        /// in ObjectCreated.
        /// </summary>
        public IObject Create(string[] stBatchArguments) {
            CheckBatchArguments(stBatchArguments);

            string stInterfaceText = stBatchArguments[1] != null ? stBatchArguments[1] : string.Empty;

            PropertyObject propObj = new PropertyObject();
            Debug.Assert(propObj.Interface is ITextVarDeclObject);
            ((ITextVarDeclObject)propObj.Interface).TextDocument.Text = stInterfaceText;
            return propObj;
        }

        public IObject Create() {
            return Create(CreateBatchArgumentsFromWizardPage(_wizardPage));
        }

        public string ObjectBaseName {
            get { return "Prop"; }
        }

        public Type ObjectType {
            get {
                return typeof(PropertyObject);
            }
        }

        public Type[] EmbeddedObjectTypes {
            get {
                return new Type[] {
                    typeof(IVarDeclObject)
                };
            }
        }

        public Icon SmallIcon {
            get {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.PropertyObject.Resources.PropertySmall.ico");
            }
        }

        public Control WizardPage {
            get { return _wizardPage; }
        }

        /// <summary>
        /// Unlike the accessor factories, this also loads element 1 into the page via
        /// FillFromInterfaceText, after preselecting the language from element 2 when there are
        /// three or more arguments.
        /// </summary>
        public void AssignBatchArgumentsToWizardPage(Control wizardPage, string[] arguments) {
            if (wizardPage == null)
                throw new ArgumentNullException("wizardPage");

            CheckBatchArguments(arguments);

            PropertyWizardPage page = (PropertyWizardPage)wizardPage;
            if (arguments.Length >= 3) {
                ImplObjectFactoryEntry implObjectFactoryEntry = new ImplObjectFactoryEntry(APEnvironment.CreateImplementationObjectFactory(new Guid(arguments[2])));
                page.SelectLanguage(implObjectFactoryEntry.TypeGuidString);
            }

            string stInterfaceText = arguments[1] != null ? arguments[1] : string.Empty;
            page.FillFromInterfaceText(stInterfaceText);
        }

        /// <summary>
        /// Throws ArgumentNullException for a null array, and BatchTooFewArgumentsException when
        /// the array is shorter than NecessaryBatchArguments, for example two elements passed to
        /// PropertyObjectFactory.
        /// </summary>
        protected void CheckBatchArguments(string[] stsArguments) {
            if (stsArguments == null)
                throw new ArgumentNullException("stsArguments");

            if (stsArguments.Length < NecessaryBatchArguments)
                throw new BatchTooFewArgumentsException(new string[] { }, stsArguments.Length, NecessaryBatchArguments);
        }
    }

    [TypeGuid("{6f3f0bf8-38de-4ed8-81f4-7129e604770d}")]
    public class InterfacePropertyObjectFactory : AbstractPropertyObjectFactory {

        public InterfacePropertyObjectFactory() {
            _wizardPage = new PropertyWizardPage(false, false);
        }

        /// <summary>
        /// The batch arguments are not read, and neither interface accessor gets declaration text
        /// here. An exception from AddObject only raises a debug assertion and is otherwise
        /// swallowed.
        /// </summary>
        public override void ObjectCreated(int nProjectHandle, Guid guidObject, string[] stBatchArguments) {
            InterfacePropertyAccessorObject getAccessor = new InterfacePropertyAccessorObject();
            getAccessor.IsGetAccessor = true;
            InterfacePropertyAccessorObject setAccessor = new InterfacePropertyAccessorObject();
            setAccessor.IsGetAccessor = false;

            try {
                // Set is added before Get; if the first AddObject throws, the second is never
                // attempted.
                APEnvironment.ObjectMgr.AddObject(nProjectHandle, guidObject, Guid.NewGuid(), setAccessor, "Set", -1);
                APEnvironment.ObjectMgr.AddObject(nProjectHandle, guidObject, Guid.NewGuid(), getAccessor, "Get", -1);
            } catch (Exception ex) {
                Debug.Assert(false, ex.ToString());
            }
        }

        /// <summary>
        /// Interface properties are offered only when the feature setting is on and the parent
        /// implements the interface-object interface.
        /// </summary>
        public override bool AcceptsParentObject(IObject parentObject) {
            if (!Common.SupportsExtendedProgrammingFeatures)
                return false;

            return parentObject != null && PELTELOR.ElreVia.Utilities.ReflectionHelper.CheckImplementsInterface(parentObject, typeof(PELTELOR.ElreVia.InterfaceObject.IInterfaceObject).FullName);
        }

        public override string[] CreateBatchArgumentsFromWizardPage(Control wizardPage) {
            if (wizardPage == null) {
                throw new ArgumentNullException("wizardPage");
            }

            PropertyWizardPage propertyWizardPage = (PropertyWizardPage)wizardPage;
            return new string[] { Guid.Empty.ToString(), propertyWizardPage.InterfaceText };
        }

        protected override int NecessaryBatchArguments {
            get { return 2; }
        }

        public override string Name {
            get {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyObjectNameItf");
            }
        }
    }

    [TypeGuid("{60a0a79c-2599-4f02-8d16-43fb48c0a702}")]
    public class PropertyObjectFactory : AbstractPropertyObjectFactory {

        public PropertyObjectFactory() {
            _wizardPage = new PropertyWizardPage(true, false);
        }

        /// <summary>
        /// Each accessor gets an implementation from the factory named by element 2 and an empty
        /// VAR block as its declaration; if Create returns null, that accessor gets neither.
        /// </summary>
        public override void ObjectCreated(int nProjectHandle, Guid guidObject, string[] arguments) {
            CheckBatchArguments(arguments);

            PropertyAccessorObject getAccessor = new PropertyAccessorObject();
            getAccessor.IsGetAccessor = true;
            PropertyAccessorObject setAccessor = new PropertyAccessorObject();
            setAccessor.IsGetAccessor = false;

            IImplementationObjectFactory impFactory = APEnvironment.CreateImplementationObjectFactory(new Guid(arguments[2]));

            IImplementationObject implObject = impFactory.Create();
            if (implObject != null) {
                getAccessor.Implementation = implObject;
                ((ITextVarDeclObject)getAccessor.Interface).TextDocument.Text = "VAR\r\nEND_VAR\r\n";
            }

            // A second Create call gives the set accessor the result of its own call rather than
            // sharing the get accessor's instance.
            implObject = impFactory.Create();
            if (implObject != null) {
                setAccessor.Implementation = implObject;
                ((ITextVarDeclObject)setAccessor.Interface).TextDocument.Text = "VAR\r\nEND_VAR\r\n";
            }

            try {
                APEnvironment.ObjectMgr.AddObject(nProjectHandle, guidObject, Guid.NewGuid(), setAccessor, "Set", -1);
                APEnvironment.ObjectMgr.AddObject(nProjectHandle, guidObject, Guid.NewGuid(), getAccessor, "Get", -1);
            } catch (Exception ex) {
                // Failures are shown through the message service instead of being thrown to the
                // caller.
                APEnvironment.MessageService.Error(ex.Message, "CreatePropertyObjectError", ex);
            }
        }

        /// <summary>
        /// GVLs are always accepted. For a POU, the first operator token of its declaration
        /// decides: the function keyword rejects it, any other operator accepts it, and a
        /// declaration with no operator token is accepted as well.
        /// </summary>
        public override bool AcceptsParentObject(IObject parentObject) {
            if (!Common.SupportsExtendedProgrammingFeatures)
                return false;

            if (parentObject == null)
                return false;

            if (parentObject is PELTELOR.ElreVia.GVLObject.IGVLObject)
                return true;

            IPOUObject pouObject = parentObject as IPOUObject;
            if (pouObject == null)
                return false;

            string stDeclaration = ((ILanguageModelSnippetProvider)pouObject.Interface).GetDeclarationSnippet();
            IScanner scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(stDeclaration, false, false, false, false);
            IToken token;
            // Example: a declaration starting with the program keyword yields Operator.Program,
            // which is not Function, so the loop breaks and true is returned.
            while (scanner.GetNext(out token) != TokenType.EndOfText) {
                if (token.Type == TokenType.Operator) {
                    if (scanner.GetOperator(token) != Operator.Function)
                        break;
                    return false;
                }
            }
            return true;
        }

        public override string[] CreateBatchArgumentsFromWizardPage(Control wizardPage) {
            if (wizardPage == null) {
                throw new ArgumentNullException("wizardPage");
            }

            PropertyWizardPage propertyWizardPage = (PropertyWizardPage)wizardPage;
            // Same three-element layout as ImplAccessorFactory: the empty GUID, the declaration
            // text, and the selected implementation factory's type GUID.
            return new string[] { Guid.Empty.ToString(), propertyWizardPage.InterfaceText, Common.TypeGuidFromPublicObject(propertyWizardPage.ImplementationObjectFactory).ToString() };
        }

        protected override int NecessaryBatchArguments {
            get { return 3; }
        }

        public override string Name {
            get {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyObjectNameImpl");
            }
        }
    }
}
#pragma warning restore 1591
