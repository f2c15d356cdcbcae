// Stand-in for the platform's plug-in cache: what is known of every plug-in version installed in the
// plug-ins folder (PlugIns\{guid}\{version}\file), read from the assemblies once and kept in the
// cache file (ComponentManager.CalculatePlugInCacheFile).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PELTELOR.ElreVia.Core.Components
{
    public class PlugInCache
    {
        readonly List<PlugInInformation> _plugIns;
        readonly Func<Guid, VersionConstraint> _profileConstraint;

        internal PlugInCache(IEnumerable<PlugInInformation> plugIns, Func<Guid, VersionConstraint> profileConstraint)
        {
            _plugIns = plugIns.ToList();
            _profileConstraint = profileConstraint;
        }

        internal IList<PlugInInformation> PlugIns
        {
            get { return _plugIns; }
        }

        public Guid[] GetPlugIns()
        {
            return _plugIns.Select(p => p.Name.Guid).Distinct().ToArray();
        }

        public Guid[] GetPlugInsFast()
        {
            return GetPlugIns();
        }

        public IEnumerable<Version> GetPlugInVersions(Guid plugInGuid)
        {
            return _plugIns.Where(p => p.Name.Guid == plugInGuid).Select(p => p.Name.Version).OrderBy(v => v).ToArray();
        }

        public IEnumerable<Version> GetPlugInVersionsFast(Guid plugInGuid)
        {
            return GetPlugInVersions(plugInGuid);
        }

        /// <summary>Null when that version of the plug-in is not installed.</summary>
        public PlugInInformation GetPlugInInformation(PlugInName name)
        {
            return name == null ? null : _plugIns.FirstOrDefault(p => p.Name.Equals(name));
        }

        public Guid[] GetTypes()
        {
            return _plugIns.SelectMany(p => p.TypeInfos).Select(t => t.TypeGuid).Distinct().ToArray();
        }

        public Guid[] GetTypesFast()
        {
            return GetTypes();
        }

        /// <summary>The type guids of the classes that implement the interface, in the versions the constraint picks.</summary>
        public Guid[] GetTypes(string itfName, VersionConstraint constraint)
        {
            return GetTypes().Where(g =>
            {
                TypeInformation info = GetTypeInformation(g, constraint);
                return info != null && info.ItfTypes.Contains(itfName);
            }).ToArray();
        }

        /// <summary>
        /// As GetTypes, and the [TypeGuid] classes of the parts loaded beside the platform (which are
        /// not installed as plug-ins) that implement the interface.
        /// </summary>
        public Guid[] GetTypesFast(string itfName, VersionConstraint constraint)
        {
            Guid[] loaded;
            lock (_loadedTypes)
            {
                if (!_loadedTypes.TryGetValue(itfName, out loaded))
                {
                    loaded = ComponentManager.Singleton.Types
                        .Where(t => t.GetInterfaces().Any(i => i.FullName == itfName))
                        .Select(t => TypeGuidAttribute.FromType(t)).Where(a => a != null).Select(a => a.Guid).ToArray();
                    _loadedTypes[itfName] = loaded;
                }
            }
            return GetTypes(itfName, constraint).Concat(loaded).Distinct().ToArray();
        }

        /// <summary>The [TypeGuid] classes of the loaded parts by the interface they implement, each found once.</summary>
        readonly Dictionary<string, Guid[]> _loadedTypes = new Dictionary<string, Guid[]>();

        public Guid[] GetTypesFast(string itfName)
        {
            return GetTypes(itfName, null);
        }

        /// <summary>
        /// The class with the type guid in the plug-in version the constraint picks; without a
        /// constraint, the version the active profile names, else the newest. Null when none.
        /// </summary>
        public TypeInformation GetTypeInformation(Guid typeGuid, VersionConstraint constraint)
        {
            var owners = _plugIns.Where(p => p.TypeInfos.Any(t => t.TypeGuid == typeGuid)).ToList();
            foreach (Guid plugInGuid in owners.Select(p => p.Name.Guid).Distinct())
            {
                VersionConstraint effective = constraint ?? (_profileConstraint == null ? null : _profileConstraint(plugInGuid)) ?? new NewestVersionConstraint();
                Version version = effective.FindVersionFast(GetPlugInVersions(plugInGuid));
                PlugInInformation plugIn = owners.FirstOrDefault(p => p.Name.Guid == plugInGuid && p.Name.Version == version);
                if (plugIn != null)
                    return plugIn.TypeInfos.First(t => t.TypeGuid == typeGuid);
            }
            return null;
        }
    }
}
