using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.WorkspaceEditor;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.SecurityManager
{
    /// <summary>
    /// Helper class to get environment services.
    /// </summary>
    static class APEnvironment
    {
        /// <summary>
        /// The bag is built on first use of any property here, so the dependency injection runs
        /// once per process and only when a service is first needed.
        /// </summary>
        private static Lazy<DependencyBag> s_bag
            = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// Returns the object manager.
        /// </summary>
        public static IObjectManager17 ObjectMgr
        {
            // Each access asks the shared provider again; callers that cache the result hold
            // whatever instance was current at that time.
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        /// <summary>
        /// Return the IEC engine service.
        /// </summary>
        public static IEngine7 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        /// <summary>
        /// Returns the ElreVia frame window.
        /// </summary>
        public static IWinFormWrapper FrameForm
        {
            // The frame form comes through a proxy, so the window is resolved on each access.
            get { return s_bag.Value.FrameFormProxy.FrameForm; }
        }

        /// <summary>
        /// The factory for creation of ITlsCommunicationValidator.
        /// </summary>
        public static IEnumerable<ITlsCommunicationValidator> TryCreateFirstCreateITlsCommunicationValidator()
        {
            // Validators are injected as optional, so this may yield an empty sequence; callers
            // must not assume at least one element.
            return s_bag.Value.CreateITlsCommunicationValidatorsProvider.Create();
        }

        /// <summary>
        /// Access to IX509UIProvider service
        /// </summary>
        /// <returns>The IX509UIProvider service, null if not supported</returns>
        public static IX509UIProvider X509UIProviderOrNull
        {
            get
            {
                // The provider is injected as optional, which is why this may return null when no
                // implementation is registered.
                return s_bag.Value.X509UIProviderProvider.Value;
            }
        }

        /// <summary>
        /// Returns the ElreVia message service.
        /// </summary>
        public static IMessageServiceWithKeys MessageService
        {
            get { return s_bag.Value.MessageServiceProvider.Value; } 
        }

        /// <summary>
        /// Returns the ElreVia option storage service.
        /// </summary>
        public static IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }

        /// <summary>
        /// Returns the workspace editor.
        /// </summary>
        public static IWorkspaceEditor CreateWorkspaceEditor()
        {
            // A new workspace editor is created on each call rather than shared.
            return s_bag.Value.WorkspaceEditorProvider.Create();
        }

        /// <summary>
        /// Gets the online manager.
        /// </summary>
        /// <returns>The online manager.</returns>
        public static IOnlineManager2 OnlineMgr
        {
            get 
            {
                return s_bag.Value.OnlineMgrProvider.Value;
            }
        }

        /// <summary>
        /// The factory for creation of ISecurityScreenTabProvider.
        /// </summary>
        public static IEnumerable<ISecurityScreenTabProvider> TryCreateFirstCreateISecurityScreenTabProvider()
        {
            // Tab providers are optional; an empty sequence means no extra tabs are offered.
            return s_bag.Value.CreateISecurityScreenTabProvidersProvider.Create();
        }
    }
}
