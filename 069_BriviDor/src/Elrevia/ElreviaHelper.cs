/*
 * Holds the process-wide component manager and the engine start-up and profile logic the commands
 * use. ComponenteMgr is created when the class is first touched. Start initializes the plug-in
 * cache, the active profile, the system instances and the engine once per process, and StartFrame
 * adds a new engine frame on top. SetProfile writes exact-version plug-in constraints into a
 * profile, creating the profile if it is missing. A name given to SetProfileName overrides the one
 * passed to Start.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;

namespace BriviDor.Elrevia
{
    public static class ElreviaHelper
    {
        public static readonly ComponentManager5 ComponenteMgr = Create();

        /// <summary>
        /// Parent of the current working directory, without the trailing backslash, computed once
        /// at type initialization. For example, working in C:\App\bin gives C:\App.
        /// </summary>
        public static string RootFolder { get; } =
            Path.GetFullPath(@"..\").TrimEnd('\\');

        private static bool isEngineStarted = false;

        /// <summary>
        /// Set by SetProfileName. When it is not null, it replaces the name passed to Start.
        /// </summary>
        private static string profileName;

        public static void SetProfileName(string profileName)
        {
            ElreviaHelper.profileName = profileName;
        }

        public static void SetProfile(ProfileInfo profileInfo)
        {
            SetProfile(profileInfo.Name, profileInfo.PluginsConstraints);
        }

        /// <summary>
        /// Each constraint is set only when the profile has none for that plug-in or has a
        /// different one, and a plug-in already pinned to the same version prints no line. The
        /// profile is always saved, even with no constraints.
        /// </summary>
        public static void SetProfile(string profileName, IEnumerable<PluginConstraint> pluginsConstraints)
        {
            var profileList = ComponenteMgr.ProfileList;
            var profile = GetProfile(profileName);
            if (profile == null)
            {
                Console.WriteLine("Creating profile: {0}", profileName);
                profile = profileList.CreateProfile(profileName);
            }

            Console.WriteLine("Setting profile: {0}", profileName);
            foreach (PluginConstraint pluginsConstraint in pluginsConstraints)
            {
                var currentConstraint = profile.GetVersionConstraint(pluginsConstraint.PluginId);

                var newConstraint = new ExactVersionConstraint(pluginsConstraint.Version);

                if (currentConstraint == null || !newConstraint.Equals(currentConstraint))
                {
                    Console.WriteLine("Constraint: plug-in {0} to version {1}", pluginsConstraint.PluginId, pluginsConstraint.Version);
                    profile.SetVersionConstraint(pluginsConstraint.PluginId, newConstraint);
                }
            }
            profileList.SaveProfile(profileName, profile);
        }

        public static void Start(string profileName)
        {
            // The override is applied on every call, but after the first call nothing else runs.
            // The first Start therefore decides the active profile, in this order: cache, active
            // profile, system instances, engine.
            profileName = ElreviaHelper.profileName ?? profileName;
            if (!isEngineStarted)
            {
                ComponenteMgr.InitializePlugInCache(null);
                
                ComponenteMgr.ActiveProfileName = profileName;

                ComponenteMgr.CreateSystemInstances(null);

                //Engine initialization
                Engine.Initialize();

            }
            isEngineStarted = true;
        }
        public static void StartFrame(string profileName)
        {
            Start(profileName);
            // Each call creates a new frame instance and replaces Engine.Frame, even when the
            // engine was already started.
            Engine.Frame = ComponenteMgr.CreateInstance<IFrame>(Guids.Objects.EngineFrame);
        }

        /// <summary>
        /// Checks the name list first, so an unknown name yields null, which SetProfile turns into
        /// profile creation.
        /// </summary>
        private static Profile GetProfile(string profileName)
        {
            var profileList = ComponenteMgr.ProfileList;
            if (Array.IndexOf(profileList.GetProfiles(), profileName) >= 0)
            {
                return profileList.GetProfile(profileName);
            }
            return null;
        }

        private static ComponentManager5 Create()
        {
            return new ComponentManager5();
        }

        /// <summary>
        /// Calls to this method are compiled only when DEBUG is defined.
        /// </summary>
        [Conditional("DEBUG")]
        static void SetRootFolderOnDebugMode()
        {
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                Assembly assembly = null;
                string assemblyName = args.Name.Split(',')[0] + ".dll";
                string assemblyLocationPath = Path.Combine(RootFolder, "CommonPS", assemblyName);

                if(File.Exists(assemblyLocationPath))
                {
                    assembly = Assembly.LoadFile(assemblyLocationPath);
                }

                return assembly;
            };

            ComponentManager.SetRootFolder(RootFolder);
        }
    }

    /// <summary>
    /// Injection target for AP: its constructor asks the component model to fill the attributed
    /// provider properties on the object itself, so a new bag is ready as soon as it is
    /// constructed.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IFrame7> FrameProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IManagedLibraryManager> LibraryManagerProvider { get; private set; }

        /// <summary>
        /// Required by IDependencyInjectable; nothing is done after injection.
        /// </summary>
        public void InjectionComplete()
        {

        }
    }
}
