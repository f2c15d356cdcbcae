/*
 * Gives this assembly static access to host services: the object manager, main frame form, engine,
 * package engine, active profile, message service, type information and binary archive writers.
 * Each member reads through a single DependencyBag that is built the first time any member is
 * used. The bag's constructor asks the component model to fill its attributed properties. Most
 * members then return the current value from the matching injected provider or proxy.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.ObjectManagerUtilities.Properties;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
    #region Dependencies

    internal static class APEnvironment
    {
        #region Dependencies

        /// <summary>
        /// Every accessor goes through s_bag.Value, so whichever member is touched first triggers
        /// construction and injection. Later calls reuse the same bag and ask its provider again
        /// each time.
        /// </summary>
        public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } } 
        public static IWinFormWrapper FrameForm { get { return s_bag.Value.FrameFormProxy.FrameForm; } }
        public static IEngine10 Engine { get { return s_bag.Value.EngineProvider.Value; } }
        public static IPackageEngine PackageEngine { get { return s_bag.Value.PackageEngineProvider.Value; } }
        public static Profile Profile { get { return s_bag.Value.ProfileInformation.Profile; } } 
        public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }
        public static TypeInformation GetTypeInformation(Guid typeGuid) { return s_bag.Value.AnyTypeInfo.GetTypeInformation(typeGuid); }
        /// <summary>
        /// Unlike the other members, this calls Create on the provider instead of reading a Value
        /// property. Common.CreateArchiveWriter wraps it to bind the writer to a stream.
        /// </summary>
        public static IArchiveWriter CreateNewBinaryArchiveWriter() { return s_bag.Value.NewBinaryArchiveWriterProvider.Create(); }
        #endregion

        #region Singleton representing all dependencies

        // Any static method in this class can obtain its dependencies via s_bag.Value.<Dependency>.
        // The dependency bag gets created on first access, then DependencyBag constructor then
        // gets the dependencies injected.
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
        #endregion
    }

    /// <summary>
    /// Holds the providers the component model injects. The APEnvironment properties read these
    /// providers, so the static class itself stores only the lazy bag.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        #region Constructors

        public DependencyBag()
        {
            // GetType() passes the runtime type, so the injection attributes are read from this
            // class's properties. Their private setters are filled here, before any APEnvironment
            // member returns.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }
        #endregion

        #region Own dependencies

        /// <summary>
        /// Shared single-instance providers hand out one shared instance through Value, which
        /// APEnvironment reads on each access.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }
        
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine10> EngineProvider { get; private set; }
        
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get;private set; }

        [InjectActiveProfile]
        public IProfileInformation ProfileInformation { get; private set; }

        [InjectAnyTypeInformation]
        public IAnyTypeInformation AnyTypeInfo { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IPackageEngine> PackageEngineProvider { get; private set; }

        /// <summary>
        /// The instance is selected by the GUID in the attribute.
        /// APEnvironment.CreateNewBinaryArchiveWriter is the caller shown here.
        /// </summary>
        [InjectSpecificInstance("{0ac4fa61-b0f0-45ad-ac61-149faa314427}")]
        public ISingleInstanceProvider<IArchiveWriter> NewBinaryArchiveWriterProvider { get; private set; }

        #endregion

        #region IDependencyInjectable explicit interface implementation

        // This gets called by the ComponentModel when all dependencies are ready injected. Can be used
        // by dependant objects for final initialization.
        public void InjectionComplete()
        {
        }
        #endregion
    }
    #endregion
}
