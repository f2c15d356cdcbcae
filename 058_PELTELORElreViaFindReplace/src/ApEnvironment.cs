/*
 * Gives the find-and-replace code static access to six shared host services: message service,
 * object manager, online UI, message storage, option storage and engine. Every property reads one
 * provider from a single DependencyBag and returns that provider's Value. The bag is built on
 * first access to any property, so no setup call is needed before use.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.FindReplace
{
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy delays the constructor, and with it the dependency injection, until a service is
        /// first requested; its default thread-safe mode ensures only one bag is created even under
        /// concurrent first access.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IMessageServiceWithKeys MessageService
        {
            get
            {
                return s_bag.Value.MessageServiceProvider.Value;
            }
        }

        public static IObjectManager8 ObjectMgr
        {
            get
            {
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }
        public static IOnlineUIServices OnlineUIMgr
        {
            get
            {
                return s_bag.Value.OnlineUIMgrProvider.Value;
            }
        }

        public static IMessageStorage3 MessageStorage
        {
            get
            {
                return s_bag.Value.MessageStorageProvider.Value;
            }
        }

        public static IOptionStorage OptionStorage
        {
            get
            {
                return s_bag.Value.OptionStorageProvider.Value;
            }
        }

        public static IEngine3 Engine
        {
            get
            {
                return s_bag.Value.EngineProvider.Value;
            }
        }
    }
}
