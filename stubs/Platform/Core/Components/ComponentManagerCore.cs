// Stand-in for the platform's component manager: loads the part assemblies from the platform's folder
// (all assemblies beside the platform, or those the active profile names), finds classes by
// [TypeGuid] and [SystemInterface], creates instances and the system instances, and injects them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.Core.Components
{
    public partial class ComponentManager
    {
        static ComponentManager s_singleton;

        readonly object _lock = new object();
        List<Type> _types;
        Dictionary<string, Type> _typesBySystemInterface;
        Dictionary<Guid, Type> _typesByGuid;
        readonly Dictionary<Type, object> _systemInstances = new Dictionary<Type, object>();
        readonly Dictionary<Type, object> _sharedInstances = new Dictionary<Type, object>();
        bool _bSystemInstancesCreated;

        public ComponentManager()
        {
            if (s_singleton == null)
                s_singleton = this;
            InstanceFactory = new InstanceFactory(this);
            RootFolder = Environment.GetEnvironmentVariable("ELREVIA_ROOT") ?? AssemblyFolder;
        }

        /// <summary>The folder of the platform, where the part assemblies are loaded from.</summary>
        static string AssemblyFolder
        {
            // The code base, not the location: under shadow copying the location is the copy.
            get { return Path.GetDirectoryName(new Uri(typeof(ComponentManager).Assembly.CodeBase).LocalPath); }
        }

        public static ComponentManager Singleton
        {
            get
            {
                if (s_singleton == null)
                    new ComponentManager();
                return s_singleton;
            }
        }

        /// <summary>
        /// The installation's folder (plug-ins, profiles, settings): the platform's own, or the
        /// folder that the environment variable ELREVIA_ROOT names.
        /// </summary>
        public string RootFolder { get; set; }

        public string PlugInsFolder
        {
            get { return Path.Combine(RootFolder, "PlugIns"); }
        }

        public string CommonFolder
        {
            get { return AssemblyFolder; }
        }

        public string ActiveProfileName { get; set; }

        /// <summary>Names of the assemblies to load (without extension); all beside the platform when null.</summary>
        public IList<string> ProfileAssemblies { get; set; }

        public InstanceFactory InstanceFactory { get; private set; }

        public event EventHandler AllSystemInstancesCreated;

        public bool SystemInstancesCreated
        {
            get { return _bSystemInstancesCreated; }
        }

        /// <summary>Every loadable class of the platform and the loaded parts.</summary>
        public IList<Type> Types
        {
            get
            {
                EnsureLoaded();
                return _types;
            }
        }

        void EnsureLoaded()
        {
            lock (_lock)
            {
                if (_types != null)
                    return;
                var assemblies = new List<Assembly> { typeof(ComponentManager).Assembly };
                foreach (string file in Directory.GetFiles(AssemblyFolder, "*.dll").OrderBy(f => f, StringComparer.Ordinal))
                {
                    string name = Path.GetFileNameWithoutExtension(file);
                    if (ProfileAssemblies == null ? !IsPartAssemblyName(name) : !ProfileAssemblies.Contains(name))
                        continue;
                    try
                    {
                        assemblies.Add(Assembly.LoadFrom(file));
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine("Could not load plug-in {0}: {1}", name, ex.Message);
                    }
                }
                var types = new List<Type>();
                foreach (Assembly assembly in assemblies.Distinct())
                {
                    Type[] found;
                    try
                    {
                        found = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException ex)
                    {
                        found = ex.Types.Where(t => t != null).ToArray();
                    }
                    types.AddRange(found.Where(t => t.IsClass && !t.IsAbstract && IsLoadable(t)));
                }
                _types = types;
                _typesByGuid = new Dictionary<Guid, Type>();
                foreach (Type type in types)
                {
                    TypeGuidAttribute attribute = SafeTypeGuid(type);
                    if (attribute != null && !_typesByGuid.ContainsKey(attribute.Guid))
                        _typesByGuid[attribute.Guid] = type;
                }
                _typesBySystemInterface = new Dictionary<string, Type>();
                foreach (Type type in types)
                    foreach (string name in SystemInterfaceNames(type))
                        if (!_typesBySystemInterface.ContainsKey(name))
                            _typesBySystemInterface[name] = type;
            }
        }

        /// <summary>The first class that names the interface in its SystemInterface attribute, or null.</summary>
        Type SystemInterfaceType(string name)
        {
            Type type;
            return _typesBySystemInterface.TryGetValue(name, out type) ? type : null;
        }

        /// <summary>False for a class that the runtime cannot lay out (one that needs WPF under Mono).</summary>
        static bool IsLoadable(Type type)
        {
            try
            {
                typeof(IDisposable).IsAssignableFrom(type);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>A part assembly is named after its numbered folder.</summary>
        static bool IsPartAssemblyName(string name)
        {
            return name.Length > 4 && char.IsDigit(name[0]) && char.IsDigit(name[1]) && char.IsDigit(name[2]) && name[3] == '_'
                || StandInPlugIns.Contains(name);
        }

        /// <summary>
        /// Stand-ins in stubs/ that serve plug-in classes of other makers which the parts create by
        /// type guid (Seldelio: the drive maker's AC30 common library; VisualObject: the platform's
        /// visual object plug-in, apart from Platform because its element list is 114's).
        /// </summary>
        static readonly string[] StandInPlugIns = { "Seldelio", "VisualObject" };

        static TypeGuidAttribute SafeTypeGuid(Type type)
        {
            try
            {
                return TypeGuidAttribute.FromType(type);
            }
            catch (Exception)
            {
                return null;
            }
        }

        static string[] SystemInterfaceNames(Type type)
        {
            try
            {
                return type.GetCustomAttributes(typeof(SystemInterfaceAttribute), false)
                    .Cast<SystemInterfaceAttribute>().Select(a => Normalize(a.Interface)).ToArray();
            }
            catch (Exception)
            {
                return new string[0];
            }
        }

        /// <summary>"_3S.ElreVia." and "PELTELOR.ElreVia." name one namespace.</summary>
        internal static string Normalize(string name)
        {
            if (name != null && name.StartsWith("_3S.ElreVia."))
                return "PELTELOR.ElreVia." + name.Substring("_3S.ElreVia.".Length);
            return name;
        }

        /// <summary>
        /// The class of the loaded parts with the type guid, else, once the plug-in cache is read,
        /// the class of an installed plug-in (in the version the active profile names).
        /// </summary>
        public Type GetPlugInType(Guid typeGuid, bool bThrow)
        {
            EnsureLoaded();
            Type type;
            if (_typesByGuid.TryGetValue(typeGuid, out type))
                return type;
            type = _plugInCache == null ? null : GetInstalledPlugInType(typeGuid, null);
            if (type != null)
                return type;
            if (bThrow)
                throw new ArgumentException("No component with the type guid " + typeGuid);
            return null;
        }

        /// <summary>The type guid of the class that serves the interface, or Guid.Empty.</summary>
        internal Guid FindTypeGuid(Type wanted)
        {
            Type type = FindImplementation(wanted);
            TypeGuidAttribute attribute = type == null ? null : SafeTypeGuid(type);
            return attribute == null ? Guid.Empty : attribute.Guid;
        }

        /// <summary>Creates an instance of the class with the type guid, injected; throws when there is none.</summary>
        public object CreateInstance(Guid typeGuid)
        {
            return Create(GetPlugInType(typeGuid, true));
        }

        public T CreateInstance<T>(Guid typeGuid)
        {
            return (T)CreateInstance(typeGuid);
        }

        public T TryCreateInstance<T>(Guid typeGuid)
        {
            object instance = CreateInstanceOrNull(typeGuid);
            return instance is T ? (T)instance : default(T);
        }

        internal object CreateInstanceOrNull(Guid typeGuid)
        {
            Type type = GetPlugInType(typeGuid, false);
            return type == null ? null : Create(type);
        }

        internal object Create(Type type)
        {
            object instance = Activator.CreateInstance(type, true);
            if (HasInjections(type))
                ComponentModel.ComponentModel.Singleton.InjectDependencies(instance, type);
            return instance;
        }

        static bool HasInjections(Type type)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            return type.GetProperties(flags).Cast<MemberInfo>().Concat(type.GetFields(flags))
                .Any(m => m.GetCustomAttributes(true).Any(a => a.GetType().Name.StartsWith("Inject")));
        }

        /// <summary>
        /// The class that serves an interface: a system instance class first, then a class with a
        /// type guid that implements it.
        /// </summary>
        internal Type FindImplementation(Type wanted)
        {
            EnsureLoaded();
            string name = Normalize(wanted.FullName);
            Type system = SystemInterfaceType(name);
            if (system != null)
                return system;
            system = _types.FirstOrDefault(t => SystemInterfaceNames(t).Length > 0 && IsAssignable(wanted, t));
            if (system != null)
                return system;
            return _types.FirstOrDefault(t => IsAssignable(wanted, t) && SafeTypeGuid(t) != null);
        }

        /// <summary>False for a class whose fields name types that cannot load here (WPF under Mono).</summary>
        static bool IsAssignable(Type wanted, Type type)
        {
            try
            {
                return wanted.IsAssignableFrom(type);
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }

        internal bool IsSystemInstanceType(Type type)
        {
            return SystemInterfaceNames(type).Length > 0;
        }

        /// <summary>The one shared instance that serves the interface, or null; a frame is the engine's.</summary>
        internal object CreateSingle(Type wanted, bool bShared)
        {
            if (typeof(Views.IFrame).IsAssignableFrom(wanted))
            {
                IEngine engine = SystemInstances.Engine;
                return engine != null && wanted.IsInstanceOfType(engine.Frame) ? engine.Frame : null;
            }
            if (typeof(IMessageService).IsAssignableFrom(wanted))
            {
                // The message service is the engine's.
                IEngine engine = SystemInstances.Engine;
                return engine != null && wanted.IsInstanceOfType(engine.MessageService) ? engine.MessageService : null;
            }
            Type type = FindImplementation(wanted);
            if (type == null)
                return null;
            if (IsSystemInstanceType(type))
                return GetOrCreateSystemInstance(type);
            if (!bShared)
                return Create(type);
            lock (_sharedInstances)
            {
                object instance;
                if (!_sharedInstances.TryGetValue(type, out instance))
                    _sharedInstances[type] = instance = Create(type);
                return instance;
            }
        }

        /// <summary>An instance of every class with a type guid that implements the interface.</summary>
        internal IEnumerable<object> CreateAll(Type wanted)
        {
            EnsureLoaded();
            foreach (Type type in _types.Where(t => IsAssignable(wanted, t) && (SafeTypeGuid(t) != null || IsSystemInstanceType(t))).ToList())
                yield return IsSystemInstanceType(type) ? GetOrCreateSystemInstance(type) : Create(type);
        }

        internal object GetOrCreateSystemInstance(Type type)
        {
            object instance;
            lock (_systemInstances)
            {
                if (_systemInstances.TryGetValue(type, out instance))
                    return instance;
                instance = Activator.CreateInstance(type, true);
                _systemInstances[type] = instance;
            }
            if (HasInjections(type))
                ComponentModel.ComponentModel.Singleton.InjectDependencies(instance, type);
            InstanceFactory.RaiseSystemInstanceCreated(instance);
            return instance;
        }

        internal object FindSystemInstance(string stInterface, bool bCreate)
        {
            EnsureLoaded();
            string name = Normalize(stInterface);
            Type type = SystemInterfaceType(name);
            if (type == null)
            {
                Type wanted = _types.Select(t => t.Assembly).Distinct().Select(a => a.GetType(name, false)).FirstOrDefault(t => t != null)
                    ?? typeof(ComponentManager).Assembly.GetType(name, false);
                if (wanted == null)
                    return null;
                type = FindImplementation(wanted);
                if (type == null || !IsSystemInstanceType(type))
                    return null;
            }
            if (!bCreate)
            {
                lock (_systemInstances)
                {
                    object existing;
                    return _systemInstances.TryGetValue(type, out existing) ? existing : null;
                }
            }
            return GetOrCreateSystemInstance(type);
        }

        public T GetSystemInstance<T>()
        {
            object instance = FindSystemInstance(typeof(T).FullName, true);
            return instance is T ? (T)instance : default(T);
        }

        /// <summary>
        /// Creates every system instance, then tells those that wait for the others, then raises
        /// AllSystemInstancesCreated.
        /// </summary>
        public void CreateSystemInstances(object showProgress)
        {
            EnsureLoaded();
            var created = new List<object>();
            foreach (Type type in _types.Where(IsSystemInstanceType).ToList())
            {
                try
                {
                    created.Add(GetOrCreateSystemInstance(type));
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Could not create system instance {0}: {1}", type.FullName, (ex.InnerException ?? ex).Message);
                }
            }
            _bSystemInstancesCreated = true;
            foreach (ISystemInstanceRequiresInitialization instance in created.OfType<ISystemInstanceRequiresInitialization>())
            {
                try
                {
                    instance.OnAllSystemInstancesAvailable();
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Initialization of {0} failed: {1}", instance.GetType().FullName, ex.Message);
                }
            }
            if (AllSystemInstancesCreated != null)
            {
                // Each listener on its own, as the initializations above: one that fails (a
                // Windows Forms event without a display) keeps the others from none.
                foreach (EventHandler handler in AllSystemInstancesCreated.GetInvocationList())
                {
                    try
                    {
                        handler(this, EventArgs.Empty);
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine("Initialization of {0} failed: {1}", handler.Target == null ? handler.Method.DeclaringType.FullName : handler.Target.GetType().FullName, ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// The instance a provider of the type guid hands out: for a shared provider of a system
        /// instance's class the system instance, else a new one; null when there is no class.
        /// </summary>
        internal object CreateSpecificOrNull(Guid typeGuid, bool bShared)
        {
            Type type = GetPlugInType(typeGuid, false);
            if (type == null)
                return null;
            return bShared && IsSystemInstanceType(type) ? GetOrCreateSystemInstance(type) : Create(type);
        }

        /// <summary>
        /// As CreateAll, but a type whose instance cannot be created (it needs a plug-in that is not
        /// loaded) is left out, and the reason printed.
        /// </summary>
        internal IEnumerable<object> CreateAllCreatable(Type wanted)
        {
            var instances = new List<object>();
            EnsureLoaded();
            foreach (Type type in _types.Where(t => IsAssignable(wanted, t) && (SafeTypeGuid(t) != null || IsSystemInstanceType(t))).ToList())
            {
                try
                {
                    instances.Add(IsSystemInstanceType(type) ? GetOrCreateSystemInstance(type) : Create(type));
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("No {0} for {1}: {2}", type.FullName, wanted.FullName, (ex.InnerException ?? ex).Message);
                }
            }
            return instances;
        }
    }
}
