/*
 * Holds the service providers this plugin uses, filled by
 * ComponentModel.Singleton.InjectDependencies when an instance is constructed. Each attributed
 * property receives a provider rather than the service itself. APEnvironment keeps one bag in a
 * Lazy and, on each access, reads Value or calls Create() on these providers. Properties marked
 * Optional tolerate a missing implementation.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.WorkspaceEditor;

namespace PELTELOR.ElreVia.SecurityManager
{
    /// <summary>
    /// <see cref="IDependencyInjectable"/> for dependency injection.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs inside the constructor, so a bag is populated before any caller can
            // read a provider. The private setters leave this call as the only outside source of
            // values.
            ComponentModel
                .Singleton
                .InjectDependencies(this, this.GetType());
        }

        public void InjectionComplete()
        {
        }

        [InjectSingleInstanceAttribute(Shared=true)]
        public ISharedSingleInstanceProvider<IObjectManager17> ObjectMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine7> EngineProvider
        {
            get;
            private set;
        }

        [InjectFrameForm()]
        public IWinFormWrapperProxy FrameFormProxy
        {
            get;
            private set;
        }

        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider
        {
            get;
            private set;
        }

        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Unlike the other properties, this requests a specific instance identified by this GUID.
        /// APEnvironment.CreateWorkspaceEditor calls Create on it each time.
        /// </summary>
        [InjectSpecificInstance("{0282a8a6-5d3e-40d4-a720-4182bb04c3d2}")] 
        public ISingleInstanceProvider<IWorkspaceEditor> WorkspaceEditorProvider
        {
            get;
            private set;
        }

        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager2> OnlineMgrProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// This is an optional multi-instance provider. Its Create yields an enumerable of
        /// validators, which APEnvironment returns as is.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<ITlsCommunicationValidator> CreateITlsCommunicationValidatorsProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Optional = true, Shared = true)]

        public ISharedSingleInstanceProvider<IX509UIProvider> X509UIProviderProvider
        {
            get;
            private set;
        }

        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<ISecurityScreenTabProvider> CreateISecurityScreenTabProvidersProvider
        {
            get;
            private set;
        }
    }
}
