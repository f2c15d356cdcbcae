// Stand-in for the platform's component model: the dependencies of a plug-in are the plug-ins whose
// assemblies it references, each needed in the referenced version or newer; they resolve when the
// profile names the plug-in and its constraint picks such an installed version.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    public partial class ComponentModel
    {
        public IDependencyResolveContext CreateDependencyResolveContext(Profile profile)
        {
            return new DependencyResolveContext(profile, ComponentManager.Singleton.PlugInCache);
        }

        /// <summary>Throws when that version of the plug-in is not installed.</summary>
        public IEnumerable<IDependency> GetDependencies(Guid plugInGuid, Version version)
        {
            PlugInCache cache = ComponentManager.Singleton.PlugInCache;
            PlugInInformation info = cache.GetPlugInInformation(new PlugInName(plugInGuid, version));
            if (info == null)
                throw new ArgumentException(string.Format("The plug-in {0} is not installed.", new PlugInName(plugInGuid, version)));
            var result = new List<IDependency>();
            foreach (AssemblyName reference in Assembly.LoadFrom(info.CodeBase).GetReferencedAssemblies())
            {
                PlugInInformation needed = cache.PlugIns.FirstOrDefault(p => new AssemblyName(p.AssemblyName).Name == reference.Name);
                if (needed != null && result.OfType<PlugInDependency>().All(d => d.PlugInGuid != needed.Name.Guid))
                    result.Add(new PlugInDependency(needed.Name.Guid, needed.Title, reference.Version));
            }
            return result;
        }

        class DependencyResolveContext : IDependencyResolveContext
        {
            public DependencyResolveContext(Profile profile, PlugInCache cache)
            {
                Profile = profile;
                PlugInCache = cache;
            }

            public Profile Profile { get; private set; }

            public PlugInCache PlugInCache { get; private set; }
        }

        class PlugInDependency : IDependency
        {
            readonly string _stTitle;
            readonly Version _minimum;

            public PlugInDependency(Guid plugInGuid, string stTitle, Version minimum)
            {
                PlugInGuid = plugInGuid;
                _stTitle = stTitle;
                _minimum = minimum;
            }

            public Guid PlugInGuid { get; private set; }

            public string ToString(bool bVerbose)
            {
                return bVerbose
                    ? string.Format("Requires plug-in {0} {1}, version {2} or newer", _stTitle, PlugInGuid.ToString("B"), _minimum)
                    : string.Format("{0} >= {1}", _stTitle, _minimum);
            }

            public override string ToString()
            {
                return ToString(false);
            }

            public DependencyResolveResult Resolve(IDependencyResolveContext context)
            {
                VersionConstraint constraint = context.Profile.GetVersionConstraint(PlugInGuid);
                if (constraint == null)
                    return new DependencyResolveResult(false, "the profile does not contain the plug-in");
                Version version = constraint.FindVersionFast(context.PlugInCache.GetPlugInVersionsFast(PlugInGuid));
                if (version == null)
                    return new DependencyResolveResult(false, string.Format("no installed version matches [{0}]", constraint));
                if (version < _minimum)
                    return new DependencyResolveResult(false, string.Format("version {0} is older than {1}", version, _minimum));
                return new DependencyResolveResult(true, string.Format("resolved to version {0}", version));
            }
        }
    }
}
