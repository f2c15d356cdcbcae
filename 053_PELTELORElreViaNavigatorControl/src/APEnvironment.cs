/*
 * Gives the navigator control static access to environment services through one DependencyBag that
 * the component model fills. The bag is created on the first use of any member and then shared.
 * Each property reads the value of the provider injected for its service, while the archive
 * members create a fresh instance on each call.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.NavigatorControl
{
	/// <summary>
	/// The services of the environment that the navigator control uses, injected on first access.
	/// </summary>
	static class APEnvironment
	{
		/// <summary>
		/// Lazy in its default mode builds the bag only once, even under concurrent first access;
		/// an exception from the constructor is cached and rethrown on every later access.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		public static IEngine Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}

		public static IObjectManager9 ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		public static IMessageStorage2 MessageStorage
		{
			get { return s_bag.Value.MessageStorageProvider.Value; }
		}

		public static IOptionStorage OptionStorage
		{
			get { return s_bag.Value.OptionStorageProvider.Value; }
		}

		public static ILanguageModelManager9 LanguageModelMgr
		{
			get { return s_bag.Value.LanguageModelMgrProvider.Value; }
		}

		/// <summary>The localization manager, or null where none is installed.</summary>
		public static ILocalizationManager LocalizationManagerOrNull
		{
			get { return s_bag.Value.LocalizationManagerProvider.Value; }
		}

		/// <summary>The refactoring service, or null where none is installed.</summary>
		public static IRefactoringService RefactoringServiceOrNull
		{
			get { return s_bag.Value.RefactoringServiceProvider.Value; }
		}

		public static IEnumerable<INavigatorControlExtension> NavigatorControlExtensions
		{
			get { return s_bag.Value.NavigatorControlExtensionsProvider.Value; }
		}

		/// <summary>A new binary archive writer on each call.</summary>
		public static IArchiveWriter CreateBinaryArchiveWriter()
		{
			return s_bag.Value.BinaryArchiveWriterProvider.Create();
		}

		/// <summary>A new binary archive reader on each call.</summary>
		public static IArchiveReader CreateBinaryArchiveReader()
		{
			return s_bag.Value.BinaryArchiveReaderProvider.Create();
		}

		/// <summary>The plug-in type with the type guid, or null when no loaded plug-in has it.</summary>
		public static Type TryGetType(Guid typeGuid)
		{
			return ComponentManager.Singleton.GetPlugInType(typeGuid, false);
		}
	}

	class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Injection happens in the constructor, so every provider property is set before the
			// Lazy hands out the bag.
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		/// <summary>
		/// Nothing needs to run after injection.
		/// </summary>
		public void InjectionComplete()
		{
		}

		/// <summary>
		/// The five required services come through shared single-instance providers, which the
		/// static properties read through Value.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager9> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageStorage2> MessageStorageProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager9> LanguageModelMgrProvider { get; private set; }

		/// <summary>
		/// These are marked Optional, so their providers may yield null or no instances; the static
		/// properties pass that on unchanged.
		/// </summary>
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<ILocalizationManager> LocalizationManagerProvider { get; private set; }

		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider { get; private set; }

		[InjectMultipleInstances(Shared = true, Optional = true)]
		public ISharedMultipleInstancesProvider<INavigatorControlExtension> NavigatorControlExtensionsProvider { get; private set; }

		/// <summary>
		/// These name one specific implementation by type guid and create a new object with each
		/// Create call, unlike the shared providers.
		/// </summary>
		[InjectSpecificInstance("{09f6e846-4a4c-42b7-a18a-fc6b591081d8}")]
		public ISingleInstanceProvider<IArchiveWriter> BinaryArchiveWriterProvider { get; private set; }

		[InjectSpecificInstance("{fc219efa-ad09-425e-9f61-dd7d291245d0}")]
		public ISingleInstanceProvider<IArchiveReader> BinaryArchiveReaderProvider { get; private set; }
	}
}
