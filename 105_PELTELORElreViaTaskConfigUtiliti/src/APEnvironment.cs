/*
 * Gives the task configuration utilities static access to the object manager and to factories for
 * object manager utilities, task configuration objects and task objects. All of these come from
 * one DependencyBag, which is built on first use. Its constructor has the component model fill its
 * provider properties by injection.
 */
using System;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigUtilities
{
    internal static class APEnvironment
    {
        #region Methods

        public static IObjectManagerUtilities CreateObjectMgrUtilities()
        {
            return s_bag.Value.ObjectMgrUtilitiesProvider.Create();
        }

        #endregion

        #region Properties

        public static IObjectManager ObjectMgr
        {
            // Reads the provider's Value, so every caller gets the object manager instance that
            // the component model shares.
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }
        public static ITaskConfigObject CreateTaskConfigObject()
        {
            return s_bag.Value.TaskConfigObjectProvider.Create();
        }
        public static ITaskObject CreateTaskObject()
        {
            return s_bag.Value.TaskObjectProvider.Create();
        }
        #endregion

        #region Fields

        /// <summary>
        /// Lazy defers building the bag, and so running the injection, until a member is first
        /// used. In the default Lazy mode only one bag is created, even on concurrent first access.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
        #endregion
    }

    #region Support

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs inside the constructor, so the provider properties are set before the
            // Lazy hands the bag out.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }
        public void InjectionComplete()
        {
        }

        [InjectSpecificInstance("{41892ae0-6612-4007-9931-dd544013765f}")]
        public ISingleInstanceProvider<IObjectManagerUtilities> ObjectMgrUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSpecificInstance("{ae1de277-a207-4a28-9efb-456c06bd52f3}")]
        public ISingleInstanceProvider<ITaskConfigObject> TaskConfigObjectProvider { get; private set; }

        [InjectSpecificInstance("{98a2708a-9b18-4f31-82ed-a1465b24fa2d}")]
        public ISingleInstanceProvider<ITaskObject> TaskObjectProvider { get; private set; }
    }
    #endregion
}
