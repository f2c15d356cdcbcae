using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Diagnostics;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.POUObject
{
	#region Standard POUs

	/// <summary>
	///  Factory interface implementation (needed for ElreVia) for standard POU
    ///  that creates instances of the POU object.
	/// </summary>
	[TypeGuid("{39C4ED2B-903C-464c-9041-7DF4ECEE9609}")]
	public class POUObjectFactory : IObjectFactory2
	{
		#region Public Properties

		/// <summary>
		///  The namespace (type guid) of the language model owner object
		///  under which this object factory should appear in the
		///  user interface's project structure.
		/// </summary>
		public Guid Namespace
		{
			get
			{
				return POUObject.NamespaceGuid;
			}
		}

		/// <summary>
		///  Name of this object (for presentation to the user).
		/// </summary>
		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),
					"POUObjectName");
			}
		}

		/// <summary>
		///  Description of this object (for presentation to the user).
		/// </summary>
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),
					"POUObjectDescription");
			}
		}

		/// <summary>
		///  A small icon that represents this kind of object.
		/// </summary>
		/// <remarks>
		///  small enough for identification in the object organizer.
		/// </remarks>
		public Icon SmallIcon
		{
			get
			{
                // The wizard page is built on first access here, so asking for the icon switches
                // the cached page to the kind the feature setting currently selects.
                if (GetWizardPage().SafePOU)
                {
                    return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.POUObject.Resources.SafePOUSmall.ico");
                }
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
					"PELTELOR.ElreVia.POUObject.Resources.POUSmall.ico");
			}
		}

		/// <summary>
		///  A large icon that represents this kind of object.
		/// </summary>
		/// <remarks>
		///  large enough for the 'large icons' display mode of the object organizer.
		/// </remarks>
		public Icon LargeIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
					"PELTELOR.ElreVia.POUObject.Resources.POULarge.ico");
			}
		}

		/// <summary>
		///  A user interface control that is 'plugged into' the
		///  object wizard. If this property returns <c>null</c> then the
		///  object will be created without showing the wizard.
		/// </summary>
		public Control WizardPage
		{
			get
			{
				return GetWizardPage().Control;
			}
		}

		/// <summary>
		///  A user interface control that is 'plugged into' the
		///  object create dialog. This should be return an object that allows
		///  entering the name of the object.
		/// </summary>
		public Control ObjectNameControl
		{
			get
			{
				return GetWizardPage().ObjectNameControl;
			}
		}


        /// <summary>
        /// Base of the suggested name for the created instance of this object.
        /// </summary>
        /// <value>"POU" (not localized).</value>
        public string ObjectBaseName
        {
            get
            {
                return "POU";
            }
        }

		#endregion

		#region Public Methods

		/// <summary>
		///  Create an object instance. The instance isn't ready to be placed
		///  under an object container yet.
		/// </summary>
		public IObject Create()
		{			
			// Wizard creation goes through the batch path, so both routes share one argument
			// layout and one validation.
			return Create(CreateBatchArgumentsFromWizardPage(GetWizardPage().Control));

		}
        /// <summary>
        /// The interface text is written before the implementation is attached and the level is
        /// set, and nothing here checks the text, so an empty string gives a unit with an empty
        /// declaration.
        /// </summary>
        private IObject DoCreate(string stItfText,
            PELTELOR.ElreVia.ImplementationObject.IImplementationObjectFactory implFactory,
            POULevel level)
        {
            //creation of pou-object is covered by POUObjectFactory
            POUObject pou = new POUObject();

            //set content for itf
            string stInterface = stItfText;

            //creation of implementation-object is covered 
            PELTELOR.ElreVia.ImplementationObject.IImplementationObject obj = implFactory.Create();

            // Assigning the text needs a text-based declaration object; any other interface kind
            // fails at the cast below.
            Debug.Assert(pou.Interface is ITextVarDeclObject);
            ((ITextVarDeclObject)pou.Interface).TextDocument.Text = stInterface;

            pou.Implementation = obj;
            pou.Level = level;

            return pou;
        }
		
        /// <summary>
        /// Arguments by index: 0 unused here, 1 implementation factory guid, 2 method
        /// implementation factory guid or empty, 3 interface text, 4 level as an integer string.
        /// </summary>
        public IObject Create(string[] batchArguments)
        {
            CheckBatchArguments(batchArguments);

            // A malformed guid string makes the Guid constructor throw FormatException, which is
            // not turned into a batch exception.
            Guid guidImplementationFactoryId = new Guid(batchArguments[1]);

            //implementation object
            PELTELOR.ElreVia.ImplementationObject.IImplementationObjectFactory implFactory =
                APEnvironment.CreateImplementationObjectFactory(guidImplementationFactoryId);

            int nTemp;
            // Any integer is cast to POULevel without a range check, so "7" gives a level value
            // that no member may name.
            if (!Int32.TryParse(batchArguments[4], out nTemp))
                throw new BatchWrongArgumentTypeException(new string[0], 4, "int");

            // A null interface text becomes empty so that the text document is never given null.
            return DoCreate(batchArguments[3] != null ? batchArguments[3] : String.Empty, implFactory, (POULevel)nTemp);
        }


		public void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
			// The arguments are rebuilt from the current page, so the page must still hold the
			// values used by Create.
			ObjectCreated(nProjectHandle, guidObject, CreateBatchArgumentsFromWizardPage(GetWizardPage().Control));
		}

		public bool AcceptsParentObject(IObject parentObject)
		{
			return Common.AcceptsParentObject(parentObject);
		}

		public Type ObjectType
		{
            get 
			{ 
				return typeof(POUObject); 
			}
		}

        public Type[] EmbeddedObjectTypes
        {
            get
            {
                return new Type[]{
                    typeof(IVarDeclObject),
                    typeof(PELTELOR.ElreVia.ImplementationObject.IImplementationObject)
                };
            }
        }

		#endregion
		#region IObjectFactory2 Members
		/// <summary>
		/// Creates a patch batch argument string object based on parameters in a wizard page control.
		/// </summary>
		/// <param name="wizardPage">
		///  A user interface control that implements <see cref="PELTELOR.ElreVia.Core.Objects.IObjectWizardPage2">IObjectWizardPage2</see>.
		/// </param>
		/// <returns>
		///  The array of batch arguments, for example, to be passed to IObjectBatchFactory.Create.
		/// </returns>
        public string[] CreateBatchArgumentsFromWizardPage(Control wizardPage)
        {
            if (wizardPage == null)
                throw new ArgumentNullException("wizardPage");

            // The cast throws InvalidCastException for a control that is not a POU wizard page.
            IPOUWizardPage pouPage = (IPOUWizardPage)wizardPage;
            // The order must match the indices read by Create, AssignBatchArgumentsToWizardPage
            // and ObjectCreated; for example, level Program becomes its integer as text at index
            // 4.
            return new string[5] {
                    Guid.Empty.ToString(),

					//implementation
                    Common.TypeGuidFromPublicObject(pouPage.ImplementationObjectFactory).ToString(),

					//methodimplementation
					pouPage.MethodImplementationObjectFactory != null ? Common.TypeGuidFromPublicObject(pouPage.MethodImplementationObjectFactory).ToString() : string.Empty,

					//interface
					pouPage.InterfaceText,

					//level
					((int)pouPage.Level).ToString()
            };
        }

		/// <summary>
		///  Assigns the patch batch arguments to the control's appearence.
		/// </summary>
		/// <param name="wizardPage">
		///  The user interface control.
		/// </param>
		/// <param name="arguments">
		///  The array of batch arguments.
		/// </param>
		public void AssignBatchArgumentsToWizardPage(
			Control wizardPage, string[] arguments)
		{
			if (wizardPage == null)
				throw new ArgumentNullException("wizardPage");
			CheckBatchArguments(arguments);

			IPOUWizardPage pouPage =
				(IPOUWizardPage)wizardPage;
			
            // The page is filled from the interface text before the languages are selected.
            pouPage.FillFromInterfaceText(String.IsNullOrEmpty(arguments[3]) ? string.Empty : arguments[3]);

            ImplObjectFactoryEntry implEntry = new ImplObjectFactoryEntry(
                APEnvironment.CreateImplementationObjectFactory(new Guid(arguments[1])));
			//select language in combobox
			pouPage.SelectLanguage(implEntry.TypeGuidString);

			// Only pages that also implement IPOUWizardPage2 can show a method language, so other
			// pages silently ignore argument 2.
			if (!String.IsNullOrEmpty(arguments[2]) && pouPage is IPOUWizardPage2)
			{
                implEntry = new ImplObjectFactoryEntry(
                    APEnvironment.CreateImplementationObjectFactory(new Guid(arguments[2])));
				((IPOUWizardPage2)pouPage).SelectMethodLanguage(implEntry.TypeGuidString);
			}
		}

		/// <summary>
		///  Get a description of the object that has been created (part 2 of the wizard page version of Create).
		/// </summary>
		/// <param name="guidObject">
		///  GUID of the object that has been created.
		/// </param>
		/// <param name="nProjectHandle">
		///  Handle of the project the object has been inserted.
		/// </param>
		/// <param name="arguments">
		///  The batch arguments string array that has been used by create.
		/// </param>
		public void ObjectCreated(int nProjectHandle, Guid guidObject, string[] arguments)
		{
			CheckBatchArguments(arguments);

            PELTELOR.ElreVia.ImplementationObject.IImplementationObjectFactory implFactory;

			// An empty string or an all-zero guid both mean that no method implementation factory
			// was chosen.
			if (String.IsNullOrEmpty(arguments[2]) || (new Guid(arguments[2]) == Guid.Empty))
			{
				implFactory = null;
			}
			else
			{                
				implFactory = APEnvironment.CreateImplementationObjectFactory(new Guid(arguments[2]));
			}

            IMetaObjectStub mosPou = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
			// If the interface methods cannot be completed yet, a helper waits for the unit's
			// signature; a later call replaces the helper, but the earlier helper's event
			// subscriptions stay in place.
			if (!InterfaceHelper.CompleteInterfaceMethods(null, implFactory, mosPou))
				_itfHelper = new CompleteInterfaceHelper(mosPou, implFactory, this);
		}

		#endregion

		private void CheckBatchArguments(string[] stsArguments)
		{
			if (stsArguments == null)
				throw new ArgumentNullException("stsArguments");

			// Five is the fixed layout length; extra arguments are accepted and ignored.
			const int nCreateMinBatchArgs = 5;
			if (stsArguments.Length < nCreateMinBatchArgs)
				throw new BatchTooFewArgumentsException(new string[0], stsArguments.Length, nCreateMinBatchArgs);

		}

        /// <summary>
        /// Liefert die WizardPage, abhängig von der Einstellung für Erweiterte Programmierung (siehe <see cref="SupportsExtendedProgrammingFeatures"/>).
        /// </summary>
        private IPOUWizardPage GetWizardPage()
        {
            // The cached page is replaced whenever the setting flips, so any state held in the
            // previous page is lost.
            if (SupportsExtendedProgrammingFeatures)
            {
                if (!(_wizardPage is POUWizardPage))
                {                
                    _wizardPage = new POUWizardPage();
                }
            }
            else
            {
                if (!(_wizardPage is SimplePOUWizardPage))
                {
                    _wizardPage = new SimplePOUWizardPage();
                }
            }
            Debug.Assert(_wizardPage != null);
            return _wizardPage;
        }

        private IPOUWizardPage _wizardPage;

        private static bool SupportsExtendedProgrammingFeatures
        {
            get
            {
                var fsMgr = APEnvironment.FeatureSettingsMgrOrNull;
                // Without a feature settings manager, the extended page is used.
                return fsMgr == null || fsMgr.GetFeatureSettingValue("language-model", "support-extended-programming-features", true);
            }
        }

        private CompleteInterfaceHelper _itfHelper;

        /// <summary>
        /// This helper subscribes to global signature events and stays alive through them until the
        /// matching signature arrives.
        /// </summary>
        private class CompleteInterfaceHelper
        {
            public CompleteInterfaceHelper(IMetaObjectStub mosPou, PELTELOR.ElreVia.ImplementationObject.IImplementationObjectFactory implFactory, POUObjectFactory pouFactory)
            {
                Debug.Assert(pouFactory != null);
                Debug.Assert(mosPou != null);
                _mosPou = mosPou;
                _implFactory = implFactory;
                _pouFactory = pouFactory;
                APEnvironment.LanguageModelMgr.SignatureInserted += new PELTELOR.ElreVia.Core.LanguageModel.SignatureChangedEventHandler(SignatureInsertedOrChanged);
                APEnvironment.LanguageModelMgr.SignatureChanged += new PELTELOR.ElreVia.Core.LanguageModel.SignatureChangedEventHandler(SignatureInsertedOrChanged);
            }

            IMetaObjectStub _mosPou;
            PELTELOR.ElreVia.ImplementationObject.IImplementationObjectFactory _implFactory;
            POUObjectFactory _pouFactory;

            void SignatureInsertedOrChanged(object sender, PELTELOR.ElreVia.Core.LanguageModel.SignatureChangedEventArgs e)
            {
                // Events for other objects are ignored; only the first signature of this unit
                // triggers completion and unsubscription.
                if (_mosPou.ObjectGuid == e.NewSignature.ObjectGuid)
                {
                    InterfaceHelper.CompleteInterfaceMethods(e.NewSignature as PELTELOR.ElreVia.Core.LanguageModel.ISignature2, _implFactory, _mosPou);
                    // Removing a freshly created delegate works because delegates of the same
                    // method on the same target compare equal.
                    APEnvironment.LanguageModelMgr.SignatureInserted -= new PELTELOR.ElreVia.Core.LanguageModel.SignatureChangedEventHandler(SignatureInsertedOrChanged);
                    APEnvironment.LanguageModelMgr.SignatureChanged -= new PELTELOR.ElreVia.Core.LanguageModel.SignatureChangedEventHandler(SignatureInsertedOrChanged);
                    // Clearing the factory's reference ends the factory's hold on this helper once
                    // it has done its work.
                    _pouFactory._itfHelper = null;
                }
            }

        }
	}

	#endregion

	#region Check POUs
    /// <summary>
    /// POU object-factory for check functions.
    /// </summary>
	[TypeGuid("{D4955C6E-C670-4d2e-8BDB-DD1CC034A9E4}")]			
	public class SpecialPOUFactory : IObjectFactory
	{		
		#region Public Methods
		/// <summary>
		/// Namespace getter.
		/// </summary>
		public Guid Namespace
		{
			get
			{
				return POUObject.NamespaceGuid;
			}
		}

		/// <summary>
		/// Return factory name
		/// </summary>
		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),
					"CheckFunctionsName");
			}
		}
		/// <summary>
		/// Return factory description.
		/// </summary>
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),
					"CheckFunctionsDescription");
			}
		}

		/// <summary>
		/// Return small icon.
		/// </summary>
		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
					"PELTELOR.ElreVia.POUObject.Resources.POUSmall.ico");
			}
		}

		/// <summary>
		/// Return large icon.
		/// </summary>
		public Icon LargeIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
					"PELTELOR.ElreVia.POUObject.Resources.POULarge.ico");
			}
		}
		/// <summary>
		/// Return the wizard page.
		/// </summary>
		public Control WizardPage
		{
			get
			{
				return _wizardPage;
			}
		}

		/// <summary>
		/// Return naming control - overwritten.
		/// </summary>
		public Control ObjectNameControl
		{
			get
			{
				// Reading the name control also renames the page after the first selected check
				// function, so the suggested name follows the selection.
				var ps = _wizardPage.SelectedItems;
				if (ps.Count > 0)
				{					
					_wizardPage.SetName(CheckPOUWizardPage.GetFunctionName(ps[0]));
				}
				return _wizardPage.ObjectNameControl;
			}
		}


        /// <summary>
        /// Base of the suggested name for the created instance of this object.
        /// </summary>
        /// <value>"POU" (not localized).</value>
        public string ObjectBaseName
        {
            get
            {
                return "POU";
            }
        }

 		#endregion

        private IObject CreateByCFS(CheckFunctionSelection cfs)
        {
            POUObjectCheckFunction pou = new POUObjectCheckFunction { KindOfCheckFunction = cfs };

            // Check functions are always written in ST; AcceptsParentObject refuses parents when
            // no ST factory exists, so this is expected not to be null.
            var implObjFactory = APEnvironment.TryCreateSTImplementationObjectFactory();
            Debug.Assert(implObjFactory != null);
            pou.Implementation = implObjFactory.Create();

            Debug.Assert(pou.Interface is PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject);
            // The check attributes stand before the declaration: they mark the function's kind.
            ((PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject)pou.Interface).TextDocument.Text =
                CheckPOUWizardPage.GetInterfaceAttributes(cfs) + CheckPOUWizardPage.GetInterfaceText(cfs);

            Debug.Assert(pou.Implementation is PELTELOR.ElreVia.STObject.ISTImplementationObject);
            ((PELTELOR.ElreVia.STObject.ISTImplementationObject)pou.Implementation).TextDocument.Text =
                CheckPOUWizardPage.GetDefaultImplementationText(cfs);

            return pou;
        }

        #region IObjectFactory Members

        public IObject Create()
        {
            var ps = _wizardPage.SelectedItems;
            if (ps.Count == 0)
            {
                // With no selection there is nothing to create, and null is returned instead of an
                // object.
                return null;
            }
            _wizardPage.SetName(CheckPOUWizardPage.GetFunctionName(ps[0]));
            return CreateByCFS(ps[0]);
        }

        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            var cfss = _wizardPage.SelectedItems;
            // Create built only the first selection; the rest are added here as siblings under the
            // new object's parent.
            if (cfss.Count > 1)
            {
                var server = APEnvironment.ObjectMgr.GetProjectStructure(nProjectHandle) as IProjectStructure6;
                if (server != null)
                {
                    // FindNode may return null, in which case reading ParentNode throws.
                    var parent = server.FindNode(guidObject, true).ParentNode;
                    if (parent != null)
                    {
                        for (int i = 1; i < cfss.Count; ++i)
                        {
                            var obj = CreateByCFS(cfss[i]);
                            if (obj != null)
                            {
                                // Index -1 is passed on to AddNode unchanged; each extra object
                                // gets a fresh guid and its function name.
                                parent.AddNode(Guid.NewGuid(), obj, CheckPOUWizardPage.GetFunctionName(cfss[i]), -1);
                            }
                        }
                    }
                }
            }
        }

        public IObject Create(string[] stBatchArguments)
        {
            // Batch arguments are ignored; the result depends only on the current wizard
            // selection.
            return Create();
        }

        public Type ObjectType
        {
            get { return typeof(POUObjectCheckFunction); }
        }

        public Type[] EmbeddedObjectTypes
        {
            get
            {
                return new Type[]
                {
                    typeof(PELTELOR.ElreVia.VarDeclObject.IVarDeclObject),
                    typeof(PELTELOR.ElreVia.ImplementationObject.IImplementationObject)
                };
            }
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            // append missing language not possible
            if (!APEnvironment.ExistsSTImplementationObjectFactory)
            {
                return false;
            }

            if (parentObject is PELTELOR.ElreVia.ApplicationObject.IApplicationObject)
            {
                // For an application, the page's check boxes for that application must pass as
                // well as the target setting.
                return _wizardPage.CheckOfCheckBoxes(parentObject.MetaObject.ObjectGuid)
                    && Common.CheckPouAcceptsParentObject(parentObject);
            }
            return Common.CheckPouAcceptsParentObject(parentObject);
        }

        #endregion

        public SpecialPOUFactory()
		{
		}

		private CheckPOUWizardPage _wizardPage = new CheckPOUWizardPage();
	}

	#endregion
}
