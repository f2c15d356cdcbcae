/*
 * Holds the providers for the shared services that APEnvironment exposes. Its constructor asks the
 * component model to inject dependencies into the new object using its runtime type. Each property
 * marked with InjectSingleInstance is filled during that call.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.FindReplace
{
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Passing GetType() uses the runtime type, so a derived type would have its own marked
            // properties injected as well.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }
        /// <summary>
        /// Left empty: no further setup is needed once the providers are assigned.
        /// </summary>
        public void InjectionComplete()
        {
        }

        /// <summary>
        /// Private setters keep outside code from replacing a provider after injection; Shared =
        /// true asks for a shared instance.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineUIServices> OnlineUIMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage3> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared =true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }
    }
}
