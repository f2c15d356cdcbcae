/*
 * Builds, on first use, one shared list of sfc attribute factories: the constructor takes the type
 * GUIDs that the plug-in cache returns for the ISFCAttributeFactory interface name and creates an
 * instance of each through the component manager, and Factories hands out that same list.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>
    /// Singleton that manages all sfc attribute factories
    /// </summary>
    internal class SFCAttributeFactoryManager
    {
        private static SFCAttributeFactoryManager s_singleton;

        private LList<object> _factories = new LList<object>();

        private SFCAttributeFactoryManager()
        {
            foreach (Guid guid in ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(ISFCAttributeFactory).FullName, null))
            {
                // An exception while creating one instance is swallowed, so that factory is left
                // out of the list and the remaining ones are still loaded.
                try
                {
                    _factories.Add(ComponentManager.Singleton.CreateInstance(guid));
                }
                catch { }
            }
        }

        public static SFCAttributeFactoryManager Singleton
        {
            get
            {
                if (s_singleton == null)
                {
                    s_singleton = new SFCAttributeFactoryManager();
                }
                return s_singleton;
            }
        }

        public IList Factories
        {
            get
            {
                return _factories;
            }
        }
    }
}
