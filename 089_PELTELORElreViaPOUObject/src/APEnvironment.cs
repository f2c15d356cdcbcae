/*
 * Gives the rest of the assembly static access to services and factories of the component model,
 * so callers need no injection of their own. Every public member goes through s_bag.Value, which
 * builds one DependencyBag on first use; its constructor asks ComponentModel.Singleton to fill the
 * bag's attributed provider properties. Most properties return the Value of a shared
 * single-instance provider. The Create and TryCreate methods call Create on their provider each
 * time, and the TypeGuid properties expose the type GUID of a specific-instance provider.
 * CopyPasteHelper uses the TypeGuid properties to recognise pasted objects and the Create methods
 * to build their replacements.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.POUObject
{
	/// <summary>
	/// Provides direct access to the most important components without additional
	/// injection.
	/// </summary>
	/// <remarks>
	/// This should help to keep the code simpler and easier to understand. It has to be 
	/// refactored whenever the architecture changes.
	/// </remarks>
	internal static class APEnvironment
	{
		/// <summary>
		/// Reads through the frame form proxy injected with InjectFrameForm rather than through a
		/// single-instance provider; CopyPasteHelper passes it as the owner window of its language
		/// dialog.
		/// </summary>
		public static IWinFormWrapper FrameForm
		{
			get { return s_bag.Value.FrameFormProxy.FrameForm; }
		}
		
		/// <summary>
		/// CopyPasteHelper prompts the user through this service and reports paste errors to it.
		/// </summary>
		public static IMessageServiceWithKeys MessageService
		{
			get { return s_bag.Value.MessageServiceProvider.Value; }
		}
		
		/// <summary>
		/// Calls Create on the provider on every call and caches nothing, unlike the properties
		/// that read Value.
		/// </summary>
		public static PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject CreateVarDeclObject()
		{
			return s_bag.Value.VarDeclObjectProvider.Create();
		}
		
		/// <summary>
		/// The provider behind this property is marked Optional in its injection attribute, and the
		/// getter passes Value through without any check of its own.
		/// </summary>
		public static IFeatureSettingsManager FeatureSettingsMgrOrNull
		{
			get { return s_bag.Value.FeatureSettingsMgrProvider.Value; }
		}
		
		public static ITargetSettingsManager TargetSettingsMgr
		{
			get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
		}

		public static ITargetSettingsProvider TargetSettingsProvider
		{
			get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
		}
		
		public static PELTELOR.ElreVia.InputAssistant.IStructuredTypesInputAssistantCategory CreateStructuredTypesInputAssistantCategory()
		{
			return s_bag.Value.StructuredTypesInputAssistantCategoryProvider.Create();
		}
		
		public static PELTELOR.ElreVia.InputAssistant.IInputAssistantService CreateInputAssistantService()
		{
			return s_bag.Value.InputAssistantServiceProvider.Create();
		}

		public static PELTELOR.ElreVia.InputAssistant.IStandardTypesInputAssistantCategory CreateStandardTypesInputAssistantCategory()
		{
			return s_bag.Value.StandardTypesInputAssistantCategoryProvider.Create();
		}
		
		public static IObjectManager8 ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		public static PELTELOR.ElreVia.Refactoring.IRefactoringService RefactoringService
		{
			get { return s_bag.Value.RefactoringServiceProvider.Value; }
		}

		public static PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceService CrossReferenceService
		{
			get { return s_bag.Value.CrossReferenceServiceProvider.Value; }
		}

		public static PELTELOR.ElreVia.PropertyObject.IPropertyObject CreatePropertyObject()
		{
			return s_bag.Value.PropertyObjectProvider.Create();
		}

		public static IObject CreateInterfacePropertyAccessorObject()
		{
			return s_bag.Value.InterfacePropertyAccessorObjectProvider.Create();
		}
		/// <summary>
		/// CopyPasteHelper compares this with TypeGuidAttribute.FromObject(...).Guid to tell
		/// whether a pasted object is an interface property accessor; the other TypeGuid properties
		/// do the same for their object kinds.
		/// </summary>
		public static Guid InterfacePropertyAccessorObjectTypeGuid
        {
			get 
            {
				return s_bag.Value.InterfacePropertyAccessorObjectProvider.TypeGuid; 
			}
		}

		public static PELTELOR.ElreVia.PropertyObject.IPropertyAccessorObject CreatePropertyAccessorObject()
		{
			return s_bag.Value.PropertyAccessorObjectProvider.Create();
		}
		public static Guid PropertyAccessorObjectTypeGuid
        {
			get 
            {
				return s_bag.Value.PropertyAccessorObjectProvider.TypeGuid; 
			}
		}

		/// <summary>
		/// Backed by a provider marked Optional, like
		/// TryCreateGenericInterfaceExtensionProviderImpl; ExistsSTImplementationObjectFactory
		/// answers from type information instead of creating an object.
		/// </summary>
		public static PELTELOR.ElreVia.ImplementationObject.IImplementationObjectFactory TryCreateSTImplementationObjectFactory()
        {
			return s_bag.Value.STImplementationObjectFactoryProvider.Create();
		}

		public static IOptionStorage OptionStorage 
		{
			get { return s_bag.Value.OptionStorageProvider.Value; }
		}

		public static PELTELOR.ElreVia.MethodObject.IInterfaceMethodObject CreateInterfaceMethodObject()
		{
			return s_bag.Value.InterfaceMethodObjectProvider.Create();
		}
		public static Guid InterfaceMethodObjectTypeGuid
		{
			get 
            {
				return s_bag.Value.InterfaceMethodObjectProvider.TypeGuid; 
			}
		}
		
		public static PELTELOR.ElreVia.MethodObject.IPOUMethodObject CreatePOUMethodObject()
		{
			return s_bag.Value.POUMethodObjectProvider.Create();
		}
		public static Guid POUMethodObjectTypeGuid
		{
			get
			{
                return s_bag.Value.POUMethodObjectProvider.TypeGuid; 
			}
		}

		public static IEngine3 Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}
		
		public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl()
		{
			return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();
		}

		public static PELTELOR.ElreVia.ProjectCompare.IObjectComparer GenericEmbeddedObjectComparer
		{
			get { return s_bag.Value.GenericEmbeddedObjectComparerProvider.Value; }
		}
		
		public static PELTELOR.ElreVia.ProjectCompare.IGenericEmbeddedObject3WayMerger GenericEmbeddedObject3WayMerger
		{
			get { return s_bag.Value.GenericEmbeddedObject3WayMergerProvider.Value; }
		}

		public static ILanguageModelManager21 LanguageModelMgr
		{
			get { return s_bag.Value.LanguageModelMgrProvider.Value; }
		}

		public static ICompilerVersionManager6 CompilerVersionMgr
		{
			get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
		}

		/// <summary>
		/// Passes typeGuid to the any-instance provider, so the factory returned depends on the
		/// caller's GUID rather than on a GUID fixed in an attribute.
		/// </summary>
		public static PELTELOR.ElreVia.ImplementationObject.IImplementationObjectFactory CreateImplementationObjectFactory(Guid typeGuid)
		{
			return s_bag.Value.AnyImplementationObjectFactoryProvider.Create(typeGuid);
		}

		/// <summary>
		/// Enumerates the factories supplied by the multiple-instances provider, which is also
		/// marked Optional.
		/// </summary>
		public static IEnumerable<PELTELOR.ElreVia.ImplementationObject.IImplementationObjectFactory> CreateImplementationObjectFactories()
		{
			return s_bag.Value.ImplementationObjectFactoriesProvider.Create();
		}

		public static Type STImplementationObjectFactoryTypeOrNull
		{
			get { return s_bag.Value.STImplementationObjectFactoryTypeInfo.Type; }
		}

		/// <summary>
		/// Derived only from the type information injected for the ST factory's GUID, so no factory
		/// object is created to answer.
		/// </summary>
		public static bool ExistsSTImplementationObjectFactory
		{
			get { return STImplementationObjectFactoryTypeOrNull != null; }
		}

		public static PELTELOR.ElreVia.ProjectLocalization.ILocalizationManager LocalizationManagerOrNull
		{
			get { return s_bag.Value.LocalizationManagerProvider.Value; }
		}

		/// <summary>
		/// A Lazy&lt;T&gt; built with only a factory delegate uses the thread-safe
		/// ExecutionAndPublication mode, so the first access from any thread constructs exactly one
		/// DependencyBag and later accesses reuse it. If that construction throws, Lazy caches the
		/// exception and rethrows it on every later access to any APEnvironment member.
		/// </summary>
		static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}
	
	/// <summary>
	/// Holds one provider per dependency; each property's attribute tells the component model what
	/// to put there. The private setters are not assigned anywhere in this class, so every value
	/// comes from the injection call in the constructor.
	/// </summary>
	internal class DependencyBag: IDependencyInjectable
	{
		public DependencyBag()
		{
			// Everything the bag holds is supplied by this call; APEnvironment reaches the bag
			// only through s_bag, after this constructor has returned.
			Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		} 

		/// <summary>
		/// Required by IDependencyInjectable; it does no work here.
		/// </summary>
		public void InjectionComplete()
		{
		}
		
		/// <summary>
		/// InjectSpecificInstance names a component by GUID, and APEnvironment calls Create on the
		/// resulting provider; where Shared = true is added, as on CrossReferenceServiceProvider,
		/// the property is the shared provider type and APEnvironment reads its Value.
		/// </summary>
		[InjectSpecificInstance("{a9ed5b7e-75c5-4651-af16-d2c27e98cb94}")]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject> VarDeclObjectProvider { get; private set; }

		/// <summary>
		/// InjectSingleInstance carries no GUID, so the component is selected by the property's
		/// interface type alone; Optional = true marks this one as not required.
		/// </summary>
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IFeatureSettingsManager> FeatureSettingsMgrProvider { get; private set; }
		
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }
		
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }
		
		[InjectSpecificInstance("{4ab2883e-bb1c-481b-99d3-6358597ae9cf}")]
		public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IStructuredTypesInputAssistantCategory> StructuredTypesInputAssistantCategoryProvider { get; private set; }
		
		[InjectSpecificInstance("{d2f02edb-8505-46aa-a9fa-c12b12910f74}")]
		public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IInputAssistantService> InputAssistantServiceProvider { get; private set; }

		[InjectSpecificInstance("{6922267c-ed90-4ab7-b273-8da493ea6541}")]
		public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IStandardTypesInputAssistantCategory> StandardTypesInputAssistantCategoryProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }
		
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Refactoring.IRefactoringService> RefactoringServiceProvider { get; private set; }

		[InjectSpecificInstance("{46b78f02-d871-41df-a993-382aff8fc20c}", Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceService> CrossReferenceServiceProvider { get; private set; }

		[InjectSpecificInstance("{5a3b8626-d3e9-4f37-98b5-66420063d91e}")]
		public ISingleInstanceProvider<PELTELOR.ElreVia.PropertyObject.IPropertyObject> PropertyObjectProvider { get; private set; }

		[InjectSpecificInstance("{28747452-a93d-4b34-8d05-d2c6018edd7d}")]
		public ISingleInstanceProvider<IObject> InterfacePropertyAccessorObjectProvider { get; private set; }

		[InjectSpecificInstance("{792f2eb6-721e-4e64-ba20-bc98351056db}")]
		public ISingleInstanceProvider<PELTELOR.ElreVia.PropertyObject.IPropertyAccessorObject> PropertyAccessorObjectProvider { get; private set; }

		/// <summary>
		/// Optional, and names the same GUID as STImplementationObjectFactoryTypeInfo below, which
		/// ExistsSTImplementationObjectFactory reads.
		/// </summary>
		[InjectSpecificInstance("{cc393387-a21c-4f68-a3e3-84c36951965d}", Optional = true)]
		public ISingleInstanceProvider<PELTELOR.ElreVia.ImplementationObject.IImplementationObjectFactory> STImplementationObjectFactoryProvider { get; private set; }

		[InjectSpecificTypeInformation("{cc393387-a21c-4f68-a3e3-84c36951965d}", Optional = true)]
		public ISpecificTypeInformation STImplementationObjectFactoryTypeInfo { get; private set; }
		
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }
		
		[InjectSpecificInstance("{f89f7675-27f1-46b3-8abb-b7da8e774ffd}")]
		public ISingleInstanceProvider<PELTELOR.ElreVia.MethodObject.IInterfaceMethodObject> InterfaceMethodObjectProvider { get; private set; }

		[InjectSpecificInstance("{f8a58466-d7f6-439f-bbb8-d4600e41d099}")]
		public ISingleInstanceProvider<PELTELOR.ElreVia.MethodObject.IPOUMethodObject> POUMethodObjectProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }
		
		[InjectSpecificInstance("{bb638ad5-b61d-4e5e-af2a-c68e0100bfeb}", Optional = true)]
		public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }

		[InjectSpecificInstance("{9ee72152-98c3-437b-81ad-fe91fcc3dd99}", Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.ProjectCompare.IObjectComparer> GenericEmbeddedObjectComparerProvider { get; private set; }

		[InjectSpecificInstance("{b980a497-2e85-482c-9b19-adc34b1499fc}", Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.ProjectCompare.IGenericEmbeddedObject3WayMerger> GenericEmbeddedObject3WayMergerProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager21> LanguageModelMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

		/// <summary>
		/// Not a provider: the proxy object itself is injected, and APEnvironment.FrameForm reads
		/// its FrameForm on each access.
		/// </summary>
		[InjectFrameForm]		
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }
		
		/// <summary>
		/// Unlike the specific-instance providers, this one receives its GUID at call time through
		/// Create(typeGuid).
		/// </summary>
		[InjectAnyInstance]
		public IAnyInstanceProvider<PELTELOR.ElreVia.ImplementationObject.IImplementationObjectFactory> AnyImplementationObjectFactoryProvider { get; private set; }

		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<PELTELOR.ElreVia.ImplementationObject.IImplementationObjectFactory> ImplementationObjectFactoriesProvider { get; private set; }

		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.ProjectLocalization.ILocalizationManager> LocalizationManagerProvider { get; private set; }
	}
}
