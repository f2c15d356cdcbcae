/*
 * Gives static access to engine services obtained through dependency injection. The first read of
 * any property creates one DependencyBag through Lazy, and its constructor injects the providers.
 * Each property then returns its provider's current value.
 */
using System.Runtime.CompilerServices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;

namespace BriviDor.Elrevia
{
    using System;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.ComponentModel;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Device;

    static class AP
    {
        /// <summary>
        /// The default Lazy mode is thread-safe, so the bag and its injection run once even when
        /// first used from several threads at the same time.
        /// </summary>
        static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();

        public static IDeviceRepository DeviceRepository => LazyBag.Value.DeviceRepositoryProvider.Value;
        public static IEngine Engine => LazyBag.Value.EngineProvider.Value;
        public static IFrame7 Frame => LazyBag.Value.FrameProvider.Value;
        public static IManagedLibraryManager LibraryManager => LazyBag.Value.LibraryManagerProvider.Value;
    }
}
