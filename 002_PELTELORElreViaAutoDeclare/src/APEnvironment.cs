/*
 * Gives the auto declaration code static access to the engine, object manager, language model,
 * message, refactoring, online UI and target settings services. Every member goes through one
 * lazily created DependencyBag. Its constructor has the component model inject the providers
 * marked with attributes, so the first access of any member triggers the whole injection. After
 * that, each call asks its provider for the current instance instead of caching it here.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.AutoDeclare
{
	/// <summary>
	/// Provides direct access to the components the auto declaration uses, injected once on first use.
	/// </summary>
	internal static class APEnvironment
	{
		public static IEngine3 Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}

		public static IWinFormWrapper FrameForm
		{
			// Unlike the other members, this one reads a proxy's FrameForm property rather than a
			// provider's Value.
			get { return s_bag.Value.FrameFormProxy.FrameForm; }
		}

		public static ILanguageModelManager28 LanguageModelMgr
		{
			get { return s_bag.Value.LanguageModelMgrProvider.Value; }
		}

		public static ILanguageModelUtilities LanguageModelUtilities
		{
			get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; }
		}

		public static IMessageServiceWithKeys MessageService
		{
			get { return s_bag.Value.MessageServiceProvider.Value; }
		}

		public static IObjectManager8 ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		public static IOnlineUIServices OnlineUIMgr
		{
			get { return s_bag.Value.OnlineUIMgrProvider.Value; }
		}

		public static IRefactoringService RefactoringService
		{
			get { return s_bag.Value.RefactoringServiceProvider.Value; }
		}

		public static ITargetSettingsManager TargetSettingsMgr
		{
			get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
		}

		public static ITargetSettingsProvider TargetSettingsProvider
		{
			get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
		}

		/// <summary>The auto name service of the OEM's type guid; null when none is installed.</summary>
		public static IAutoNameService TryCreateAutoNameService(Guid typeGuid)
		{
			// Asks the any-instance provider on every call, so each call may create a new service.
			return s_bag.Value.AnyAutoNameServiceProvider.TryCreate(typeGuid);
		}

		/// <summary>
		/// With its default mode, Lazy runs the factory only once, even when first accessed
		/// concurrently. If injection throws, the same exception is rethrown on every later access
		/// instead of being retried.
		/// </summary>
		static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

	/// <summary>Holds the injected providers behind APEnvironment.</summary>
	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Fills the attributed properties of this object; nothing else in the class assigns
			// them, since their setters are private.
			Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		/// <summary>
		/// Nothing to finish after injection, because the properties are only read later, on
		/// demand.
		/// </summary>
		public void InjectionComplete()
		{
		}

		/// <summary>
		/// Every single-instance provider is requested as shared, and the bag only ever reads its
		/// Value.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager28> LanguageModelMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineUIServices> OnlineUIMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

		/// <summary>
		/// Used only through TryCreate with a type guid.
		/// </summary>
		[InjectAnyInstance]
		public IAnyInstanceProvider<IAutoNameService> AnyAutoNameServiceProvider { get; private set; }
	}
}
