/*
 * Lets the cross reference and call tree code reach platform services through static properties.
 * The first read of any property builds the single DependencyBag, whose constructor has the
 * component model inject every provider property. Each static property then returns its provider's
 * Value on every read, so nothing is cached here beyond the bag.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.BrowserCommands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>
	/// Access to the platform's services that the cross reference and call tree views use, resolved when first used.
	/// </summary>
	internal static class APEnvironment
	{
		/// <summary>
		/// Lazy in its default thread-safe mode builds only one bag, even when threads read
		/// concurrently the first time.
		/// </summary>
		private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		public static IEngine Engine { get { return s_bag.Value.EngineProvider.Value; } }
		public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
		public static IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }
		public static IMessageStorage MessageStorage { get { return s_bag.Value.MessageStorageProvider.Value; } }
		public static ILanguageModelManager22 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }
		public static ILanguageModelUtilities LanguageModelUtilities { get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; } }
		public static IBrowserCommandHelper BrowserCommandHelper { get { return s_bag.Value.BrowserCommandHelperProvider.Value; } }
		public static ICrossReferenceService CrossReferenceService { get { return s_bag.Value.CrossReferenceServiceProvider.Value; } }
		public static IPrecompileCrossReferenceService PrecompileCrossReferenceService { get { return s_bag.Value.PrecompileCrossReferenceServiceProvider.Value; } }
		/// <summary>
		/// These two properties return sequences from multiple-instance providers, and their
		/// injection is marked Optional, unlike the single services above.
		/// </summary>
		public static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners { get { return s_bag.Value.HiddenObjectAdornersProvider.Value; } }
		public static IEnumerable<ICrossReferenceViewFilterProvider> Filter { get { return s_bag.Value.FilterProvider.Value; } }
	}

	/// <summary>
	/// Built only through s_bag. Its constructor performs the injection, and InjectionComplete adds
	/// nothing afterwards.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// GetType() hands injection the runtime type, whose provider properties carry the
			// injection attributes.
			ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		public void InjectionComplete()
		{
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IBrowserCommandHelper> BrowserCommandHelperProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICrossReferenceService> CrossReferenceServiceProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IPrecompileCrossReferenceService> PrecompileCrossReferenceServiceProvider { get; private set; }

		[InjectMultipleInstances(Shared = true, Optional = true)]
		public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }

		[InjectMultipleInstances(Shared = true, Optional = true)]
		public ISharedMultipleInstancesProvider<ICrossReferenceViewFilterProvider> FilterProvider { get; private set; }
	}
}
