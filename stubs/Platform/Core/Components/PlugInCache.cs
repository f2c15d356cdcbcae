// Stand-in for the platform's plug-in cache: the plug-ins installed in the plug-ins folder
// (PlugIns\{guid}\{version}\*.dll), kept in a cache file so a start need not look at the folder:
// <PlugInCache><PlugIn Guid="..." Version="..." File="..." /></PlugInCache>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace PELTELOR.ElreVia.Core.Components
{
    public class PlugInCache
    {
        class Entry
        {
            public Guid Guid;
            public Version Version;
            public string File;
        }

        readonly List<Entry> _entries = new List<Entry>();

        PlugInCache()
        {
        }

        /// <summary>Lists the plug-in assemblies of the folder; folders not named by a guid and a version are left out.</summary>
        internal static PlugInCache Scan(string stPlugInsFolder)
        {
            var cache = new PlugInCache();
            if (!Directory.Exists(stPlugInsFolder))
                return cache;
            foreach (string stGuidFolder in Directory.GetDirectories(stPlugInsFolder).OrderBy(s => s, StringComparer.Ordinal))
            {
                Guid guid;
                if (!Guid.TryParse(Path.GetFileName(stGuidFolder), out guid))
                    continue;
                foreach (string stVersionFolder in Directory.GetDirectories(stGuidFolder).OrderBy(s => s, StringComparer.Ordinal))
                {
                    Version version;
                    if (!Version.TryParse(Path.GetFileName(stVersionFolder), out version))
                        continue;
                    foreach (string stFile in Directory.GetFiles(stVersionFolder, "*.dll").Where(f => !f.EndsWith(".resources.dll", StringComparison.OrdinalIgnoreCase)))
                        cache._entries.Add(new Entry { Guid = guid, Version = version, File = stFile });
                }
            }
            return cache;
        }

        internal static PlugInCache Load(string stCacheFile)
        {
            var cache = new PlugInCache();
            foreach (XElement plugIn in XDocument.Load(stCacheFile).Root.Elements("PlugIn"))
                cache._entries.Add(new Entry { Guid = new Guid((string)plugIn.Attribute("Guid")), Version = Version.Parse((string)plugIn.Attribute("Version")), File = (string)plugIn.Attribute("File") });
            return cache;
        }

        internal void Save(string stCacheFile)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(stCacheFile));
            new XDocument(new XElement("PlugInCache", _entries.Select(e =>
                new XElement("PlugIn", new XAttribute("Guid", e.Guid.ToString("B")), new XAttribute("Version", e.Version), new XAttribute("File", e.File)))))
                .Save(stCacheFile);
        }

        public PlugInInformation GetPlugInInformation(PlugInName name)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<Version> GetPlugInVersionsFast(Guid pluginGuid)
        {
            return GetPlugInVersions(pluginGuid);
        }

        public IEnumerable<Guid> GetTypesFast(string fullName, NewestVersionConstraint arg1)
        {
            throw new NotImplementedException();
        }
        public Guid[] GetTypes(string fullName, object arg1)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<Guid> GetPlugInsFast()
        {
            return GetPlugIns();
        }

        public IEnumerable<Guid> GetTypesFast(string fullName)
        {
            throw new NotImplementedException();
        }

        public TypeInformation GetTypeInformation(Guid aUTHORING_GUID, NewestVersionConstraint arg1)
        {
            throw new NotImplementedException();
        }

        public Guid[] GetTypes()
        {
            throw new NotImplementedException();
        }

        public Guid[] GetPlugIns()
        {
            return _entries.Select(e => e.Guid).Distinct().ToArray();
        }

        public Guid[] GetTypesFast()
        {
            throw new NotImplementedException();
        }

        public IEnumerable<Version> GetPlugInVersions(Guid plugInGuid)
        {
            return _entries.Where(e => e.Guid == plugInGuid).Select(e => e.Version).Distinct().ToList();
        }
    }
}
