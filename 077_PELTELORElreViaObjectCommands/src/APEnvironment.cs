/*
 * Gives the object commands static access to platform services. All of them come from one
 * DependencyBag, built on first access to any member through Lazy, whose default mode builds it
 * only once even when threads race. Each property then reads its provider again on every call
 * instead of keeping the instance.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.FdtIntegration;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.ObjectCommands
{
	/// <summary>
	/// The platform's instances that the object commands use, injected on first access.
	/// </summary>
	static class APEnvironment
	{
		/// <summary>
		/// Building the bag runs the injection, so whichever member is accessed first triggers it.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		public static IEngine Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}

		public static IObjectManager ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		public static IMessageStorage MessageStorage
		{
			get { return s_bag.Value.MessageStorageProvider.Value; }
		}

		public static IMessageServiceWithKeys MessageService
		{
			get { return s_bag.Value.MessageServiceProvider.Value; }
		}

		public static IWinFormWrapper FrameForm
		{
			get { return s_bag.Value.FrameFormProxy.FrameForm; }
		}

		public static Profile Profile
		{
			get { return s_bag.Value.ProfileInformation.Profile; }
		}

		public static string ProfileName
		{
			get { return s_bag.Value.ProfileInformation.ProfileName; }
		}

		/// <summary>The FDT integration, or null where the profile has none.</summary>
		public static IFdtIntegration3 FdtIntegrationOrNull
		{
			get { return s_bag.Value.FdtIntegrationProvider.Value; }
		}

		/// <summary>May be empty when no adorner is installed.</summary>
		public static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners
		{
			get { return s_bag.Value.HiddenObjectAdornersProvider.Value; }
		}

		public static IObjectManagerUtilities CreateObjectMgrUtilities()
		{
			// Unlike the properties, this asks the provider to Create an instance on each call.
			return s_bag.Value.ObjectMgrUtilitiesProvider.Create();
		}

		private class DependencyBag : IDependencyInjectable
		{
			public DependencyBag()
			{
				// Fills the attributed properties below from the component model, based on this
				// object's runtime type; their private setters are set only by that injection.
				ComponentModel.Singleton.InjectDependencies(this, GetType());
			}

			/// <summary>
			/// Required by IDependencyInjectable; nothing has to happen here after injection.
			/// </summary>
			public void InjectionComplete()
			{
			}

			[InjectSingleInstance(Shared = true)]
			public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

			[InjectSingleInstance(Shared = true)]
			public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

			[InjectSingleInstance(Shared = true)]
			public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

			[InjectSingleInstance(Shared = true)]
			public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

			[InjectFrameForm]
			public IWinFormWrapperProxy FrameFormProxy { get; private set; }

			[InjectActiveProfile]
			public IProfileInformation ProfileInformation { get; private set; }

			/// <summary>
			/// Marked Optional, so injection goes on without this service.
			/// </summary>
			[InjectSingleInstance(Shared = true, Optional = true)]
			public ISharedSingleInstanceProvider<IFdtIntegration3> FdtIntegrationProvider { get; private set; }

			[InjectMultipleInstances(Shared = true, Optional = true)]
			public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }

			/// <summary>
			/// Selected by a fixed identifier rather than by interface alone.
			/// </summary>
			[InjectSpecificInstance("{41892ae0-6612-4007-9931-dd544013765f}")]
			public ISingleInstanceProvider<IObjectManagerUtilities> ObjectMgrUtilitiesProvider { get; private set; }
		}
	}
}
