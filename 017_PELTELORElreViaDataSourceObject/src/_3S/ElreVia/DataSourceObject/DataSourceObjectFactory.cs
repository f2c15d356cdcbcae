/*
 * Creates data source objects, either from the provider chosen on a wizard page or from batch
 * arguments whose first entry is a provider GUID and whose rest are provider-specific strings.
 * AcceptsParentObject stores the project handle and parent guid that WizardPage and
 * ObjectNameControl later use to build the configuration page, and Create() reads its provider
 * from that page, so a page must exist before Create() is called.
 * CreateBatchArgumentsFromWizardPage and AssignBatchArgumentsToWizardPage convert between a page
 * and the argument form. After creation, ObjectCreated inserts the data server library and lets
 * the provider react.
 */
namespace PELTELOR.ElreVia.DataSourceObject {
#region Using directives

using System;
using System.Text;
using System.Drawing;
using PELTELOR.ElreVia;
using System.Windows.Forms;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects; 
using PELTELOR.ElreVia.Core.Components;

#endregion 
	[TypeGuid("{77CEACC8-0846-449f-9068-5D5859DC3AEF}")]
	public class DataSourceObjectFactory : IObjectFactory3 {

		#region IObjectFactory Members
		/// <summary>
		/// The library insertion runs outside the try, so its failures propagate; failures reading
		/// the object or notifying the provider are swallowed.
		/// </summary>
		public void ObjectCreated(int nProjectHandle, Guid guidObject) {
			LibraryUtility.TryToInsertDataServerLibrary(nProjectHandle, Common.GetApplicationGuid(nProjectHandle, guidObject));
			try {
				IDataSourceProviderNotifyCreated np = ((IDataSourceObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidObject).Object).Provider as IDataSourceProviderNotifyCreated;
				if (np != null) {
					np.ObjectCreated(nProjectHandle, guidObject);
				}
			} catch {
			}
		}
		/// <summary>
		/// Reuses an existing page so the name control belongs to the same page whose provider
		/// Create() later reads.
		/// </summary>
		public Control ObjectNameControl {
			get {
				if(_wizard == null) {
					_wizard = new DataSourceConfigWizardPage(_compatibilityProjectHandle, _compatibiliyParentObjectGuid);
				}
				return _wizard.NameControl;
			}
		}

		public Icon LargeIcon {
			get {
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "_3S.ElreVia.DataSourceObject.Resources.DataSourceLarge.ico");
			}
		}

		public string Description {
			get {
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DataSourceObject_Description");
			}
		}

		public Guid Namespace {
			get {
				return DataSourceObject.GUID_NAMESPACE;
			}
		}

		/// <summary>
		/// Fewer than two arguments takes the wizard path, so a lone provider GUID is not parsed.
		/// Example: {"{guid}", "a", "b"} gives that provider and {"a", "b"} for Initialize.
		/// </summary>
		public IObject Create(string[] stBatchArguments) {
			if(stBatchArguments == null || stBatchArguments.Length < 2) {
				return Create();
			} else {
				Guid gdProvider;
				string[] stProviderSpecificData;
				if(!ParseCreateParams(stBatchArguments, out gdProvider, out stProviderSpecificData)) {
					throw new ArgumentException("stBatchArguments");
				}
				DataSourceObject dso = new DataSourceObject();
				IDataSourceProvider provider = APEnvironment.CreateDataSourceProvider(gdProvider);
				// Only providers implementing IParameterizableDataSourceProvider can be created
				// from batch arguments; they are initialised before being assigned.
				if(!(provider is IParameterizableDataSourceProvider)) {
					throw new InvalidOperationException("DataSourceProvider does not support IParameterizableDataSourceProvider");
				}
				((IParameterizableDataSourceProvider)provider).Initialize(stProviderSpecificData);
				dso.Provider = provider;
				dso.Selection = new DataSourceSelection();
				return dso;
			}
		}

		/// <summary>
		/// Any exception, such as a malformed GUID or an empty or null array, yields false with
		/// Guid.Empty and null data. A one-element array gives an empty data array.
		/// </summary>
		private bool ParseCreateParams(string[] args, out Guid gdProvider, out string[]  stProviderSpecificData) {
			try {
				gdProvider = new Guid(args[0]);
				stProviderSpecificData = new string[args.Length-1];
				Array.Copy(args, 1, stProviderSpecificData, 0, args.Length-1);
				return true;
			} catch {
				gdProvider = Guid.Empty;
				stProviderSpecificData = null;
				return false;
			}
		}

		/// <summary>
		/// Dereferences _wizard, so WizardPage, GetWizardPage or ObjectNameControl must have
		/// created a page first.
		/// </summary>
		public IObject Create() {
			IDataSourceProvider gdProvider = _wizard.Provider;
			return new DataSourceObject() { Provider = gdProvider, Selection = new DataSourceSelection() };
		}

		public string ObjectBaseName {
			get {
				return "DataSource";
			}

		}

		public Type ObjectType {
			get {
				return typeof(DataSourceObject);
			}
		}

		public string Name {
			get {
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DataSourceObject_Name");            
			}
		}

		public System.Type[] EmbeddedObjectTypes {
			get {
				return null;
			}
		}

		public Icon SmallIcon {
			get {
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "_3S.ElreVia.DataSourceObject.Resources.DataSourceSmall.ico");
			}
		}

		/// <summary>
		/// Each read builds a fresh page and replaces _wizard, discarding any earlier selection.
		/// </summary>
		public Control WizardPage {
			get {
				_wizard = new DataSourceConfigWizardPage(_compatibilityProjectHandle, _compatibiliyParentObjectGuid);
				return _wizard;
			}
		}

		/// <summary>
		/// Records the parent's project handle and guid before the check; a null parent or the
		/// newest compiler refuses without recording anything.
		/// </summary>
		public bool AcceptsParentObject(IObject parentObject) {
			if(parentObject == null) {
				return false;
			}
			if (CompilerVersions.GE_V35_10) {
				return false;
			} else {

				_compatibilityProjectHandle = parentObject.MetaObject.ProjectHandle;
				_compatibiliyParentObjectGuid = parentObject.MetaObject.ObjectGuid;

				return Common.AcceptsParentObjectDataSource(parentObject, false);
			}
		}

		public Control GetWizardPage(int projectHandle, Guid optParentObjectGuid) {
			_wizard = new DataSourceConfigWizardPage(projectHandle, optParentObjectGuid);
			return _wizard;
		}

		#endregion

		#region IObjectFactory2 Members (not documented as interface)

		/// <summary>
		/// Produces the form Create(string[]) parses: the provider GUID in braced "B" format,
		/// Guid.Empty if none was chosen, then any configuration arguments. With no extra arguments
		/// the result has one entry, which Create(string[]) sends down the wizard path.
		/// </summary>
		public string[] CreateBatchArgumentsFromWizardPage(Control wizardPage) {
			if(wizardPage == null) {
				throw new ArgumentNullException("wizardPage");
			}
			DataSourceConfigWizardPage wp = (DataSourceConfigWizardPage)wizardPage;
			List<string> result = new List<string>();
			Guid gdProvider = Guid.Empty;
			if(wp.Provider != null) {
				gdProvider = TypeGuidAttribute.FromObject(wp.Provider).Guid;
			}
			result.Add(gdProvider.ToString("B"));
			IParameterizableDataSourceProvider2 ip2 = wp.Provider as IParameterizableDataSourceProvider2;
			if(ip2 != null) {
				result.AddRange(ip2.ConfigurationArguments);
			}
			return result.ToArray();
		}

		/// <summary>
		/// The page must be a DataSourceConfigWizardPage; the cast throws otherwise.
		/// </summary>
		public void AssignBatchArgumentsToWizardPage(Control wizardPage, string[] stsArguments) {
			if(wizardPage == null) {
				throw new ArgumentNullException("wizardPage");
			}
			Guid gdProvider;
			string[] stProviderSpecificData;
			if(!ParseCreateParams(stsArguments, out gdProvider, out stProviderSpecificData)) {
				throw new ArgumentException("stsArguments");
			}
			((DataSourceConfigWizardPage)wizardPage).ConfigureByBatchArguments(gdProvider, stProviderSpecificData);
		}
		#endregion

		#region IObjectFactory3 Members

		/// <summary>
		/// The arguments are ignored; creation handling is the same as the two-parameter overload.
		/// </summary>
		public void ObjectCreated(int nProjectHandle, Guid guidObject, string[] stsArguments) {
			ObjectCreated(nProjectHandle, guidObject);
		}
		#endregion
		private DataSourceConfigWizardPage _wizard;
		/// <summary>
		/// Set only by AcceptsParentObject and consumed when WizardPage or ObjectNameControl build
		/// a page.
		/// </summary>
		private int _compatibilityProjectHandle;
		private Guid _compatibiliyParentObjectGuid = Guid.Empty;
	}
}
