// Stand-in for the platform: Create() and TryCreate() on the providers of a DependencyBagBase.
using System;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public static class LazyProviderExtensions
    {
        /// <summary>A fresh instance from the provider's factory (its value when it has none).</summary>
        public static T Create<T>(this Lazy<T> provider)
        {
            Func<object> factory;
            if (DependencyBagBase.s_factories.TryGetValue(provider, out factory))
                return (T)factory();
            return provider.Value;
        }

        public static IDeviceDescriptionConverter Create(this Lazy<IAnyDeviceDescriptionConverterProvider> provider, Guid typeGuid)
        {
            return provider.Value.Create(typeGuid);
        }

        public static IDeviceCatalogueFilter TryCreate(this Lazy<IAnyDeviceCatalogueFilterProvider> provider, Guid typeGuid)
        {
            return provider.Value.TryCreate(typeGuid);
        }

        public static IObjectFactory TryCreate(this Lazy<IAnyObjectFactoryProvider> provider, Guid typeGuid)
        {
            return provider.Value.TryCreate(typeGuid);
        }
    }
}
