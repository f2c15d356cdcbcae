/*
 * Gives the navigators static access to platform services. APEnvironment creates a single
 * DependencyBag on the first access to any of its members. The bag's constructor asks
 * ComponentModel.Singleton to fill its provider properties according to their injection
 * attributes. Each APEnvironment property reads its provider's Value on every call, so the bag is
 * built once but each service is resolved through its provider each time. Members named OrNull
 * match providers marked Optional, and the callers shown test their results for null.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.SourceControl;

namespace PELTELOR.ElreVia.DefaultNavigators
{
    internal static class APEnvironment
    {
        /// <summary>
        /// Return the frame form wrapper.
        /// </summary>
        /// <seealso cref="IWinFormWrapperProxy.FrameForm"/>
        public static IWinFormWrapper FrameForm
        {
            get
            {
                // The frame form comes from the injected proxy, not from a provider Value.
                return s_bag.Value.FrameFormProxy.FrameForm;
            }
        }

        /// <summary>
        /// Return <see cref="IOnlineManager"/> instance.
        /// </summary>
        public static IOnlineManager OnlineMgr
        {
            get
            {
                return s_bag.Value.OnlineMgrProvider.Value;
            }
        }

        /// <summary>
        /// Return the device controller if provided.
        /// </summary>
        public static IDeviceController DeviceControllerOrNull
        {
            get
            {
                return s_bag.Value.DeviceControllerProvider.Value;
            }
        }

        /// <summary>
        /// Return the data source controller if provided.
        /// </summary>
        public static IDataSourceController DataSourceControllerOrNull
        {
            get
            {
                return s_bag.Value.DataSourceControllerProvider.Value;
            }
        }

        /// <summary>
        /// Return <see cref="IObjectManager8"/> instance.
        /// </summary>
        public static IObjectManager8 ObjectMgr
        {
            get
            {
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }

        /// <summary>
        /// Returns <see cref="ICodeIndicatorService"/> if 
        /// available or <tt>null</tt> otherwise.
        /// </summary>
        public static ICodeIndicatorService CodeIndicatorServiceOrNull
        {
            get
            {
                return s_bag.Value.CodeIndicatorServiceProvider.Value;
            }
        }

        /// <summary>
        /// Return specific <see cref="INavigatorControl"/> instance.
        /// </summary>
        public static INavigatorControl CreateNavigatorControl()
        {
            // Unlike the other members this calls Create, and its provider is bound to one
            // specific implementation, not a shared single instance.
            return s_bag.Value.NavigatorControlProvider.Create();
        }

        /// <summary>
        /// Return <see cref="IEngine"/> instance.
        /// </summary>
        public static IEngine Engine
        {
            get
            {
                return s_bag.Value.EngineProvider.Value;
            }
        }

        public static IEngine3 Engine3
        {
            get
            {
                // Null when the engine does not implement IEngine3.
                return APEnvironment.s_bag.Value.EngineProvider.Value as IEngine3;
            }
        }

        /// <summary>
        /// Return <see cref="ILanguageModelManager17"/> implementation instance.
        /// </summary>
        public static ILanguageModelManager17 LanguageModelMgr
        {
            get
            {
                return s_bag.Value.LanguageModelMgrProvider.Value;
            }
        }

        /// <summary>
        /// Return source control if installed.
        /// </summary>
        public static ISourceControl SourceControlOrNull
        {
            get
            {
                return s_bag.Value.SourceControlProvider.Value;
            }
        }

        /// <summary>
        /// Return any hidden object adorners.
        /// Used for extending hidden object check.
        /// </summary>
        public static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners
        {
            get
            {
                return s_bag.Value.HiddenObjectAdornersProvider.Value;
            }
        }

        public static IRefactoringService RefactoringServiceOrNull { get { return s_bag.Value.RefactoringServiceProvider.Value; } }

        public static IOptionStorage2 OptionStorage
        {
            get
            {
                return s_bag.Value.OptionStorageProvider.Value;
            }
        }

        /// <summary>
        /// Lazy with its default thread safety, so concurrent first accesses build only one bag; an
        /// exception thrown by the constructor is cached and rethrown on later accesses.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Fills the attributed provider properties of this instance; APEnvironment reads them
            // only after this constructor returns, through the Lazy.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        /// <summary>
        /// Nothing has to happen after injection; the providers are used as injected.
        /// </summary>
        public void InjectionComplete()
        {
            
        }

        /// <summary>
        /// Without Optional, this provider is not marked as possibly absent, and its APEnvironment
        /// property is used without null checks.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        /// <summary>
        /// Optional providers back the OrNull members of APEnvironment.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IDeviceController> DeviceControllerProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IDataSourceController> DataSourceControllerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ICodeIndicatorService> CodeIndicatorServiceProvider { get; private set; }

        /// <summary>
        /// A non-shared provider type bound to one implementation identifier;
        /// APEnvironment.CreateNavigatorControl calls Create on it.
        /// </summary>
        [InjectSpecificInstance("{37311807-6228-42fd-8258-23b4c2669f54}")]
        public ISingleInstanceProvider<INavigatorControl> NavigatorControlProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager17> LanguageModelMgrProvider { get; private set; }

        /// <summary>
        /// Injected as a proxy and read through its FrameForm property on each access.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ISourceControl> SourceControlProvider { get; private set; }

        /// <summary>
        /// Multiple-instance injection collects registered adorners; IsHidden in Common asks each
        /// of them about the object and its ancestors.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }

        [InjectSingleInstance(Optional = true, Shared = true)]
        public ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage2> OptionStorageProvider { get; private set; }
    }
}
