// Stand-in for the platform's profile extension service (a platform plug-in this repo holds none
// of): for each type guid, the plug-in that declares it (the plug-in cache, else the loaded
// assembly's plug-in guid and version) and the installed package of the package engine that
// brings that plug-in; a type that no installed package brings has no owning package.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.Utilities
{
    [TypeGuid("{6B1A7C52-3D0E-4F7B-9A61-2C5E8D4F1B07}")]
    public class ProfileExtensionService : IProfileExtensionService2
    {
        public IEnumerable<MissingTypeInformation2> GetMissingTypeInformation(IEnumerable<Guid> unserializableTypes)
        {
            ComponentManager cm = ComponentManager.Singleton;
            IPackageEngine engine = cm.GetSystemInstance<IPackageEngine>();
            IPackageInstallationInfo2[] packages = engine == null ? new IPackageInstallationInfo2[0]
                : engine.GetInstalledPackages().OfType<IPackageInstallationInfo2>().ToArray();
            var result = new List<MissingTypeInformation2>();
            foreach (Guid typeGuid in unserializableTypes.Distinct())
            {
                PlugInName plugIn = FindPlugIn(cm, typeGuid);
                if (plugIn == null)
                    continue;
                // The package that brings this version of the plug-in, else the newest that brings the plug-in.
                IPackageInstallationInfo2 package = packages.Where(p => p.PluginInfos != null && p.PluginInfos.Any(i => i.PluginGuid == plugIn.Guid))
                    .OrderByDescending(p => p.PluginInfos.Any(i => i.PluginGuid == plugIn.Guid && i.PluginVersion == plugIn.Version))
                    .ThenByDescending(p => p.Version).FirstOrDefault();
                PlugInInformation info = cm.PlugInCache.GetPlugInInformation(plugIn);
                string stPlugIn = info != null && !string.IsNullOrEmpty(info.Title) ? info.Title : plugIn.Guid.ToString();
                result.Add(package == null
                    ? new MissingTypeInformation2(typeGuid, stPlugIn, plugIn.Version, Guid.Empty, string.Empty, new Version())
                    : new MissingTypeInformation2(typeGuid, stPlugIn, plugIn.Version, package.Id, package.Name == null ? package.Id.ToString() : package.Name.LocalizedString, package.Version));
            }
            return result;
        }

        static PlugInName FindPlugIn(ComponentManager cm, Guid typeGuid)
        {
            TypeInformation info = cm.PlugInCache.GetTypeInformation(typeGuid, null);
            OwningPlugInComponent owner = info == null ? null : info.OwningComponent as OwningPlugInComponent;
            if (owner != null)
                return owner.PlugInName;
            Type type = cm.GetPlugInType(typeGuid, false);
            PlugInGuidAttribute attr = type == null ? null : PlugInGuidAttribute.FromAssembly(type.Assembly);
            return attr == null ? null : new PlugInName(attr.Guid, type.Assembly.GetName().Version);
        }
    }
}
