using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace Hadron
{
    /// <summary>
    /// Implements a 'bag' with dependencies
    /// </summary>
    /// <seealso cref="_3S.ElreVia.Core.ComponentModel.IDependencyInjectable" />
    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DependencyBag"/> class.
        /// </summary>
        public DependencyBag()
        {
            // Fills the provider properties below; each is shared, so all bags see the same single
            // instances.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Gets the shared provider for IEngine.
        /// </summary>
        /// <value>
        /// The provider for IEngine.
        /// </value>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        /// <summary>
        /// Gets the shared provider for ILanguageModelManager.
        /// </summary>
        /// <value>
        /// The provider for ILanguageModelManager.
        /// </value>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        /// <summary>
        /// Gets the shared provider for IObjectManager.
        /// </summary>
        /// <value>
        /// The provider for IObjectManager.
        /// </value>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        /// <summary>
        /// Callback for when all dependencies are injected.
        /// </summary>
        public void InjectionComplete()
        {
        }
    }
}
