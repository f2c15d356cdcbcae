/*
 * Gives the property-object code one static entry point to the services it needs, all resolved by
 * dependency injection. Every APEnvironment member reads s_bag, which builds a single
 * DependencyBag on first use; the bag's constructor has the component model inject each attributed
 * provider property. Properties return the provider's Value, while the Create methods ask the
 * provider for an instance on each call. Providers marked Optional back the members whose names
 * end in OrNull or start with TryCreate, and the multiple-instance provider behind
 * CreateImplementationObjectFactories.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.PropertyObject
{
	/// <summary>
	/// Each member goes through s_bag.Value, so the first member used, whichever it is, triggers
	/// injection of the whole bag.
	/// </summary>
	static class APEnvironment
	{
		public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }
		/// <summary>
		/// Create-style members call the provider's Create on each call, unlike the property-style
		/// members, which read the provider's Value.
		/// </summary>
		public static ITextVarDeclObject CreateVarDeclObject() { return s_bag.Value.VarDeclObjectProvider.Create(); }
		public static IFeatureSettingsManager FeatureSettingsMgrOrNull { get { return s_bag.Value.FeatureSettingsMgrProvider.Value; } }
		public static IStructuredTypesInputAssistantCategory CreateStructuredTypesInputAssistantCategory() { return s_bag.Value.StructuredTypesInputAssistantCategoryProvider.Create(); }
		public static IInputAssistantService CreateInputAssistantService() { return s_bag.Value.InputAssistantServiceProvider.Create(); }
		public static IStandardTypesInputAssistantCategory CreateStandardTypesInputAssistantCategory() { return s_bag.Value.StandardTypesInputAssistantCategoryProvider.Create(); }
		public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
		public static IRefactoringService RefactoringService { get { return s_bag.Value.RefactoringServiceProvider.Value; } }
		public static ICrossReferenceService CrossReferenceService { get { return s_bag.Value.CrossReferenceServiceProvider.Value; } }
		public static IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }
		public static IEngine Engine { get { return s_bag.Value.EngineProvider.Value; } }
		/// <summary>
		/// The provider behind this is injected with Optional = true, which is why the name starts
		/// with TryCreate.
		/// </summary>
		public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl() { return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create(); }
		public static IObjectComparer GenericEmbeddedObjectComparer { get { return s_bag.Value.GenericEmbeddedObjectComparerProvider.Value; } }
		public static ILanguageModelManager22 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }
		public static ICompilerVersionManager6 CompilerVersionMgr { get { return s_bag.Value.CompilerVersionMgrProvider.Value; } }
		/// <summary>
		/// The typeGuid picks which IImplementationObjectFactory the any-instance provider creates;
		/// the type has to be given on each call.
		/// </summary>
		public static IImplementationObjectFactory CreateImplementationObjectFactory(Guid typeGuid) { return s_bag.Value.AnyImplementationObjectFactoryProvider.Create(typeGuid); }
		public static IEnumerable<IImplementationObjectFactory> CreateImplementationObjectFactories() { return s_bag.Value.ImplementationObjectFactoriesProvider.Create(); }
		public static ILocalizationManager LocalizationManagerOrNull { get { return s_bag.Value.LocalizationManagerProvider.Value; } }

		/// <summary>
		/// Lazy&lt;T&gt; built with only a factory delegate defaults to thread-safe execution, so
		/// concurrent first calls still build one bag and inject it once.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

	/// <summary>
	/// Holds one provider per service and implements IDependencyInjectable so the component model
	/// can fill its private-set properties.
	/// </summary>
	class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Injection runs inside the constructor, so the providers are filled in before the
			// Lazy hands the bag to any APEnvironment member.
			PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		#region IDependencyInjectable Members

		/// <summary>
		/// No work follows injection; the bag only stores the providers.
		/// </summary>
		public void InjectionComplete() { }

		#endregion

		/// <summary>
		/// InjectSpecificInstance binds to the implementation named by the GUID rather than to any
		/// implementer of the interface; without Shared it yields a single-instance provider used
		/// through Create.
		/// </summary>
		[InjectSpecificInstance("{a9ed5b7e-75c5-4651-af16-d2c27e98cb94}")]
		public ISingleInstanceProvider<ITextVarDeclObject> VarDeclObjectProvider { get; private set; }

		/// <summary>
		/// Shared plus Optional: the settings manager does not have to be present for injection to
		/// complete, hence FeatureSettingsMgrOrNull.
		/// </summary>
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IFeatureSettingsManager> FeatureSettingsMgrProvider { get; private set; }

		[InjectSpecificInstance("{4ab2883e-bb1c-481b-99d3-6358597ae9cf}")]
		public ISingleInstanceProvider<IStructuredTypesInputAssistantCategory> StructuredTypesInputAssistantCategoryProvider { get; private set; }

		[InjectSpecificInstance("{d2f02edb-8505-46aa-a9fa-c12b12910f74}")]
		public ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider { get; private set; }

		[InjectSpecificInstance("{6922267c-ed90-4ab7-b273-8da493ea6541}")]
		public ISingleInstanceProvider<IStandardTypesInputAssistantCategory> StandardTypesInputAssistantCategoryProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider { get; private set; }

		/// <summary>
		/// A specific implementation that is also Shared, so it is exposed through Value instead of
		/// Create.
		/// </summary>
		[InjectSpecificInstance("{46b78f02-d871-41df-a993-382aff8fc20c}", Shared = true)]
		public ISharedSingleInstanceProvider<ICrossReferenceService> CrossReferenceServiceProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

		[InjectSpecificInstance("{bb638ad5-b61d-4e5e-af2a-c68e0100bfeb}", Optional = true)]
		public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }

		[InjectSpecificInstance("{9ee72152-98c3-437b-81ad-fe91fcc3dd99}", Shared = true)]
		public ISharedSingleInstanceProvider<IObjectComparer> GenericEmbeddedObjectComparerProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

		/// <summary>
		/// Any-instance injection defers the choice of implementation to Create(typeGuid) at call
		/// time.
		/// </summary>
		[InjectAnyInstance]
		public IAnyInstanceProvider<IImplementationObjectFactory> AnyImplementationObjectFactoryProvider { get; private set; }

		/// <summary>
		/// Multiple-instance injection yields every registered factory as one enumerable; Optional
		/// lets injection proceed when none is registered.
		/// </summary>
		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<IImplementationObjectFactory> ImplementationObjectFactoriesProvider { get; private set; }

		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<ILocalizationManager> LocalizationManagerProvider { get; private set; }
	}
}
