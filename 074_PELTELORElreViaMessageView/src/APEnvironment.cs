/*
 * Gives static access to the object manager, message storage, option storage, engine and the
 * compiler and precompile message categories. All of them come from one DependencyBag, built
 * lazily on first use. The component model fills the bag's provider properties when it is
 * constructed. Each getter then reads the provider's Value. Nothing is resolved until a property
 * is first read, and after that every read goes through the same bag.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using System;

namespace PELTELOR.ElreVia.MessageView
{
	/// <summary>
	/// Various Informations from the AP-Environment, needed at different places in MessageView. 
	/// </summary>
	static class APEnvironment
	{
  		#region Global State
        /// <summary>
        /// Lazy&lt;T&gt; with the default mode builds the bag once, on the first property read,
        /// even when several threads race for it; later reads reuse that instance.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => {
                return new DependencyBag();
            });
        /// <summary>
        /// Returns the object manager.
        /// </summary>
        public static IObjectManager ObjectMgr
        {
            // Each getter resolves in two steps: the shared bag first, then the injected
            // provider's Value, so the component itself is fetched only when a caller asks for it.
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }
        /// <summary>
        /// Returns the message storage.
        /// </summary>
        public static IMessageStorage3 MessageStorage
        {
            get { return s_bag.Value.MessageStorageProvider.Value; }
        }
        /// <summary>
        /// Returns the option storage.
        /// </summary>
        public static IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }
        /// <summary>
        /// Returns the engine.
        /// </summary>
        public static IEngine Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }
        /// <summary>
        /// Returns the compiler message category.
        /// </summary>
        public static IMessageCategory CompilerMessageCategory
        {
            get { return s_bag.Value.CompilerMessageCategoryProvider.Value; }
        }

        /// <summary>
        /// Returns the precompile message category.
        /// </summary>
        public static IMessageCategory PreCompileMessageCategory
        {
            get { return s_bag.Value.PreCompileMessageCategoryProvider.Value; }
        }
		#endregion
	}

    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // The bag injects into itself: ComponentModel.Singleton sets the attributed properties
            // through their private setters before the constructor returns.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        /// <summary>
        /// Empty because the bag has no work to do once injection is done; the providers are only
        /// read later, by APEnvironment.
        /// </summary>
        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage3> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        /// <summary>
        /// Keyed by the same GUID string as Common.GUID_COMPILERMESSAGECATEGORY, so this provider
        /// yields the category that Common compares against.
        /// </summary>
        [InjectSpecificInstance("{97f48d64-a2a3-4856-b640-75c046e37ea9}", Shared=true)]
        public ISharedSingleInstanceProvider<IMessageCategory> CompilerMessageCategoryProvider { get; private set; }

        [InjectSpecificInstance("{217bc73e-759b-4a3c-bfa1-991c938a6541}", Shared=true)]
        public ISharedSingleInstanceProvider<IMessageCategory> PreCompileMessageCategoryProvider { get; private set; }
    }
}
