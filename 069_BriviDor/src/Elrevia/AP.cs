using System.Runtime.CompilerServices;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Controls.LogControl;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.LibManObject;

namespace BriviDor.Elrevia
{
    using System;
    using _3S.ElreVia;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.ComponentModel;
    using _3S.ElreVia.Core.Commands;
    using _3S.ElreVia.Core.Device;

    /// <summary>
    /// Static access to platform services, resolved on first use.
    /// </summary>
    static class AP
    {
        /// <summary>
        /// The bag is built only when a property is first read, so injection runs after the
        /// component model is ready.
        /// </summary>
        static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();

        public static IDeviceRepository DeviceRepository => LazyBag.Value.DeviceRepositoryProvider.Value;
        public static IEngine Engine => LazyBag.Value.EngineProvider.Value;
        /// <summary>
        /// Frame and library manager are injected as optional and may be unavailable.
        /// </summary>
        public static IFrame7 Frame => LazyBag.Value.FrameProvider.Value;
        public static IManagedLibraryManager LibraryManager => LazyBag.Value.LibraryManagerProvider.Value;
    }
}
