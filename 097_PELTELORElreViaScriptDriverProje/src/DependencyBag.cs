#region Using Directives

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DocExport;
using PELTELOR.ElreVia.ExternalFileObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.InterfaceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.NVLObject;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ActionObject;

#endregion

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
#pragma warning disable CS0169 // field is never used
#pragma warning disable CS0649 // Field is never assigned to, and will always have its default value null

	/// <summary>
	/// Implements IDependencyInjectable, whose InjectionComplete hook is the only interface member
	/// written out here.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{

		public DependencyBag()
		{
			// Passing GetType() rather than a fixed type gives the injector the runtime type of
			// the instance. Because the call sits in the constructor, injection is requested
			// before any other code can reach the bag.
			Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		/// <summary>
		/// Matched by contract type alone; Shared = true goes with a shared provider interface, as
		/// it does on every entry in this class that sets Shared.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineManager3> OnlineMgrProvider { get; private set; }

		/// <summary>
		/// Matched by a fixed identifier string as well as the contract type; without Shared the
		/// property uses the plain ISingleInstanceProvider interface.
		/// </summary>
		[InjectSpecificInstance("{6acc2eb0-195f-4884-b197-68ad1d6fb791}")]
		public ISingleInstanceProvider<IPLCopenXMLExportService> PLCopenXMLExportServiceProvider { get; private set; }

		[InjectSpecificInstance("{6a91e8fb-0a23-4085-93d7-2079acc8df8a}")]
		public ISingleInstanceProvider<IPLCopenXMLImportService> PLCopenXMLImportServiceProvider { get; private set; }

		[InjectSpecificInstance("{b61a143c-9103-402c-8288-c7164fdb12ac}")]
		public ISingleInstanceProvider<IJSONDocExport> JSONDocExporterProvider { get; private set; }

		/// <summary>
		/// Identifier match combined with Shared, so this one uses the shared provider interface
		/// instead.
		/// </summary>
		[InjectSpecificInstance("{db43064f-b11d-4294-b32a-900b2c21a333}", Shared = true)]
		public ISharedSingleInstanceProvider<IProjectInfoServices2> ProjectInfoServicesProvider { get; private set; }

		[InjectSpecificInstance("{085afe48-c5d8-4ea5-ab0d-b35701fa6009}")]
		public ISingleInstanceProvider<IProjectInfoObject> ProjectInfoObjectProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager9> ObjectMgrProvider { get; private set; }

		[InjectSpecificInstance("{2846ad45-4ab1-4511-8fb7-fa0376c588d6}")]
		public ISingleInstanceProvider<IManagedLibraryManager3> ManagedLibraryMgrProvider { get; private set; }

		[InjectSpecificInstance("{44080962-426f-4d1f-951a-fa5ada0a0550}")]
		public ISingleInstanceProvider<INativeXmlExportService2> NativeXmlExportServiceProvider { get; private set; }

		[InjectSpecificInstance("{c8a8dddb-a7e9-45e9-8bbf-512970c98725}")]
		public ISingleInstanceProvider<INativeXmlImportService2> NativeXmlImportServiceProvider { get; private set; }

		[InjectSpecificInstance("{738bea1e-99bb-4f04-90bb-a7a567e74e3a}")]
		public ISingleInstanceProvider<IFolderObject> FolderObjectProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IUserManagement5> UserManagementProvider { get; private set; }

		[InjectSpecificInstance("{3fb5df2f-3b55-48fd-a11e-a62e3387f0a3}", Shared = true)]
		public ISharedSingleInstanceProvider<IScriptDriverLibManObject> ScriptDriverLibManObjectProvider { get; private set; }

		/// <summary>
		/// Flagged Optional, like the archive category, object protector and text document provider
		/// entries, every object factory and the diff service further down.
		/// </summary>
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IVersionCompatibilityManager2> VersionCompatibilityMgrProvider { get; private set; }

		[InjectSpecificInstance("{66e0aa87-603e-4e95-b7ac-da3c4a099b35}")]
		public ISingleInstanceProvider<IObjectAccessProperty> ObjectAccessPropertyProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine10> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IScriptEngine> ScriptEngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

		/// <summary>
		/// Collects every implementation of the contract rather than one; this entry and the
		/// archive service entry are the only multiple-instance entries without Optional.
		/// </summary>
		[InjectMultipleInstances]
		public IMultipleInstancesProvider<IDocumentService> DocumentServicesProvider { get; private set; }

		[InjectMultipleInstances]
		public IMultipleInstancesProvider<IProjectArchiveService> ProjectArchiveServicesProvider { get; private set; }

		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<IProjectArchiveCategory> ProjectArchiveCategoriesProvider { get; private set; }

		/// <summary>
		/// Multiple-instance match that is both Optional and Shared, so the property takes the
		/// shared multiple-instances provider type.
		/// </summary>
		[InjectMultipleInstances(Optional = true, Shared = true)]
		public ISharedMultipleInstancesProvider<IGeneratedObjectProtector> GeneratedObjectProtectorsProvider { get; private set; }

		[InjectMultipleInstances(Optional = true, Shared = true)]
		public ISharedMultipleInstancesProvider<IScriptObjectTextDocumentProvider> ScriptObjectTextDocumentProvidersProvider { get; private set; }

		[InjectSpecificInstance("{24568A24-C491-472c-A21F-EE5D33859FAB}")]
		public ISingleInstanceProvider<IBuildProperty3> BuildPropertyProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

		/// <summary>
		/// An IStandardCommand picked by identifier; the contract alone does not say which command
		/// this is, only the identifier does.
		/// </summary>
		[InjectSpecificInstance("{024a0dc9-987d-42be-add4-5775c60d128a}")]
		public ISingleInstanceProvider<IStandardCommand> CleanAllCommandProvider { get; private set; }

		/// <summary>
		/// Eleven entries from here down share the IObjectFactory contract, so the identifier
		/// string is all that tells one factory from another; each is Shared and Optional, and
		/// these identifiers are written without braces.
		/// </summary>
		[InjectSpecificInstance("39c4ed2b-903c-464c-9041-7df4ecee9609", Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IObjectFactory> PouObjectFactoryProvider { get; private set; }

		[InjectSpecificInstance("661fee33-9787-4975-9672-a21a5e4d3fb2", Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IObjectFactory> DutObjectFactoryProvider { get; private set; }

		[InjectSpecificInstance("ba500454-239a-4e1c-91e7-b63c8126b31b", Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IObjectFactory> InterfaceObjectFactoryProvider { get; private set; }

		[InjectSpecificInstance("5b8aa524-6574-48c0-b33e-215c0dabb02d", Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IObjectFactory> GvlObjectFactoryProvider { get; private set; }

		[InjectSpecificInstance("fe026dd4-7a8c-4957-8914-469ac267b966", Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IObjectFactory> MethodObjectFactoryProvider { get; private set; }

		[InjectSpecificInstance("60a0a79c-2599-4f02-8d16-43fb48c0a702", Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IObjectFactory> PropertyObjectFactoryProvider { get; private set; }

		[InjectSpecificInstance("b97ec42f-f6f6-4807-b0d7-23504b1c801a", Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IObjectFactory> InterfaceMethodObjectFactoryProvider { get; private set; }

		[InjectSpecificInstance("6f3f0bf8-38de-4ed8-81f4-7129e604770d", Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IObjectFactory> InterfacePropertyObjectFactoryProvider { get; private set; }

		[InjectSpecificInstance("00393de5-d8b3-4ff3-845f-37aab59a22c5", Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IObjectFactory> ActionObjectFactoryProvider { get; private set; }

		[InjectSpecificInstance("49f5a79e-8f4c-4bb7-9d1e-b78c0aa7a4f8", Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IObjectFactory> TransitionObjectFactoryProvider { get; private set; }

		/// <summary>
		/// The only InjectAnyInstance entry: it names no identifier, so whichever implementation of
		/// IImplementationObjectFactory is supplied is taken.
		/// </summary>
		[InjectAnyInstance]
		public IAnyInstanceProvider<IImplementationObjectFactory> AnyImplementationObjectFactoryProvider { get; private set; }

		[InjectSpecificInstance("0A6DAFF5-1070-41c6-BD4E-BC13961A190B", Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IObjectFactory> ExternalFileObjectFactoryProvider { get; private set; }

		/// <summary>
		/// Optional like the factories; the project comparison code checks for a null diff service
		/// and throws NotImplementedException in that case.
		/// </summary>
		[InjectSpecificInstance("99F75C51-AB43-4AB1-8CC4-4A49E98878FE", Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IProjectDiffService> ProjectDiffServiceProvider { get; private set; }

     
		#region IDependencyInjectable Members

		/// <summary>
		/// Required by IDependencyInjectable and left empty, so no extra setup or checking runs
		/// once injection is complete.
		/// </summary>
		public void InjectionComplete()
		{
			//do nothing
		}

		#endregion
	}
}
