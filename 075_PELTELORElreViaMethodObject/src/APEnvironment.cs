/*
 * Lets the method object code reach engine services and factories through static members. Every
 * member reads s_bag, a Lazy DependencyBag, so the first access anywhere builds the bag and has
 * the component model inject all its providers; later accesses reuse that bag. The properties
 * return each shared provider's Value, while the Create methods call the provider's Create on
 * every call.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.MethodObject
{
	/// <summary>
	/// Provides direct access to the components the method objects and their wizard page use.
	/// </summary>
	internal static class APEnvironment
	{
		public static IEngine3 Engine
		{
			// Like the other members, this goes through s_bag.Value, so the first use of any of
			// them triggers the injection.
			get { return s_bag.Value.EngineProvider.Value; }
		}

		public static IObjectManager8 ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		public static ILanguageModelManager21 LanguageModelMgr
		{
			get { return s_bag.Value.LanguageModelMgrProvider.Value; }
		}

		public static ICompilerVersionManager6 CompilerVersionMgr
		{
			get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
		}

		public static IOptionStorage OptionStorage
		{
			get { return s_bag.Value.OptionStorageProvider.Value; }
		}

		public static PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject CreateVarDeclObject()
		{
			// Calls the provider on each call; nothing is cached here.
			return s_bag.Value.VarDeclObjectProvider.Create();
		}

		/// <summary>
		/// Picks the registered factory of the given type Guid.
		/// </summary>
		public static PELTELOR.ElreVia.ImplementationObject.IImplementationObjectFactory CreateImplementationObjectFactory(Guid typeGuid)
		{
			return s_bag.Value.AnyImplementationObjectFactoryProvider.Create(typeGuid);
		}

		public static IEnumerable<PELTELOR.ElreVia.ImplementationObject.IImplementationObjectFactory> CreateImplementationObjectFactories()
		{
			// Unlike CreateImplementationObjectFactory, which takes one type Guid, this returns
			// every factory the multiple-instances provider yields.
			return s_bag.Value.ImplementationObjectFactoriesProvider.Create();
		}

		public static PELTELOR.ElreVia.InputAssistant.IInputAssistantService CreateInputAssistantService()
		{
			return s_bag.Value.InputAssistantServiceProvider.Create();
		}

		public static PELTELOR.ElreVia.InputAssistant.IStandardTypesInputAssistantCategory CreateStandardTypesInputAssistantCategory()
		{
			return s_bag.Value.StandardTypesInputAssistantCategoryProvider.Create();
		}

		public static PELTELOR.ElreVia.InputAssistant.IStructuredTypesInputAssistantCategory CreateStructuredTypesInputAssistantCategory()
		{
			return s_bag.Value.StructuredTypesInputAssistantCategoryProvider.Create();
		}

		/// <summary>
		/// A Lazy built from a factory defaults to ExecutionAndPublication, so concurrent first
		/// accesses build only one bag; if injection throws, the exception is cached and rethrown
		/// on every later access.
		/// </summary>
		static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

	/// <summary>
	/// Holds the injected providers behind APEnvironment.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Fills the attributed provider properties below from the component model, keyed by
			// this object's runtime type.
			Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		/// <summary>
		/// Nothing to do once the properties are filled.
		/// </summary>
		public void InjectionComplete()
		{
		}

		/// <summary>
		/// Shared providers; APEnvironment's properties read their Value.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager21> LanguageModelMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

		/// <summary>
		/// Bound by the Guid string in the attribute rather than by interface alone, and not
		/// shared; APEnvironment calls Create on it.
		/// </summary>
		[InjectSpecificInstance("{a9ed5b7e-75c5-4651-af16-d2c27e98cb94}")]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject> VarDeclObjectProvider { get; private set; }

		/// <summary>
		/// Resolves one implementation from a type Guid given at call time; used by
		/// CreateImplementationObjectFactory.
		/// </summary>
		[InjectAnyInstance]
		public IAnyInstanceProvider<PELTELOR.ElreVia.ImplementationObject.IImplementationObjectFactory> AnyImplementationObjectFactoryProvider { get; private set; }

		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<PELTELOR.ElreVia.ImplementationObject.IImplementationObjectFactory> ImplementationObjectFactoriesProvider { get; private set; }

		[InjectSpecificInstance("{d2f02edb-8505-46aa-a9fa-c12b12910f74}")]
		public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IInputAssistantService> InputAssistantServiceProvider { get; private set; }

		[InjectSpecificInstance("{6922267c-ed90-4ab7-b273-8da493ea6541}")]
		public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IStandardTypesInputAssistantCategory> StandardTypesInputAssistantCategoryProvider { get; private set; }

		[InjectSpecificInstance("{4ab2883e-bb1c-481b-99d3-6358597ae9cf}")]
		public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IStructuredTypesInputAssistantCategory> StructuredTypesInputAssistantCategoryProvider { get; private set; }
	}
}
