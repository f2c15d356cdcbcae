// Stand-in for the platform: reads what the plug-in cache keeps of a plug-in from its assembly
// file, and writes and reads the cache file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace PELTELOR.ElreVia.Core.Components
{
    internal static class PlugInReader
    {
        /// <summary>Reads the plug-in; a file that is no loadable assembly or carries no plug-in guid throws FileIsNotAPlugInException.</summary>
        internal static PlugInInformation Read(string path)
        {
            Assembly assembly;
            try
            {
                assembly = Assembly.LoadFrom(path);
            }
            catch (Exception ex)
            {
                throw new FileIsNotAPlugInException(string.Format("The file '{0}' is no plug-in: {1}", path, ex.Message), ex) { Reason = ex };
            }
            if (PlugInGuidAttribute.FromAssembly(assembly) == null)
                throw new FileIsNotAPlugInException(string.Format("The file '{0}' carries no plug-in guid.", path));
            AssemblyName name = assembly.GetName();
            var info = new PlugInInformation
            {
                _stCodeBase = Path.GetFullPath(path),
                AssemblyName = assembly.FullName,
                Name = NameOf(assembly),
                Title = Attribute<AssemblyTitleAttribute>(assembly, a => a.Title) ?? name.Name,
                Company = Attribute<AssemblyCompanyAttribute>(assembly, a => a.Company),
                Copyright = Attribute<AssemblyCopyrightAttribute>(assembly, a => a.Copyright),
                Product = Attribute<AssemblyProductAttribute>(assembly, a => a.Product),
                Description = Attribute<AssemblyDescriptionAttribute>(assembly, a => a.Description),
                PlugInKey = Attribute<PlugInKeyAttribute>(assembly, a => a.Key),
                LicenseProtectionData = new string[0],
            };
            info.Cultures = SatelliteCultures(path).ToArray();
            info.TypeInfos = TypesOf(assembly, info.Name).ToArray();
            return info;
        }

        /// <summary>The plug-in name of an assembly; one that declares no plug-in guid gets one made from its name.</summary>
        internal static PlugInName NameOf(Assembly assembly)
        {
            AssemblyName name = assembly.GetName();
            PlugInGuidAttribute guid = PlugInGuidAttribute.FromAssembly(assembly);
            return new PlugInName(guid != null ? guid.Guid : GuidOfName(name.Name), name.Version);
        }


        internal static Guid GuidOfName(string name)
        {
            using (var md5 = MD5.Create())
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(name.ToLowerInvariant())));
        }

        static string Attribute<T>(Assembly assembly, Func<T, string> value) where T : System.Attribute
        {
            T attribute = (T)System.Attribute.GetCustomAttribute(assembly, typeof(T), false);
            return attribute == null ? null : value(attribute);
        }

        internal static IEnumerable<CultureInfo> SatelliteCultures(string path)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            string satellite = Path.GetFileNameWithoutExtension(path) + ".resources.dll";
            foreach (string dir in Directory.GetDirectories(folder).OrderBy(d => d, StringComparer.Ordinal))
            {
                CultureInfo culture;
                try
                {
                    culture = CultureInfo.GetCultureInfo(Path.GetFileName(dir));
                }
                catch (ArgumentException)
                {
                    continue;
                }
                if (File.Exists(Path.Combine(dir, satellite)))
                    yield return culture;
            }
        }

        static IEnumerable<TypeInformation> TypesOf(Assembly assembly, PlugInName owner)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                types = ex.Types.Where(t => t != null).ToArray();
            }
            foreach (Type type in types)
            {
                TypeGuidAttribute typeGuid;
                string[] itfs;
                string systemItf;
                try
                {
                    typeGuid = TypeGuidAttribute.FromType(type);
                    if (typeGuid == null)
                        continue;
                    itfs = type.GetInterfaces().Select(i => i.FullName).Where(n => n != null).OrderBy(n => n, StringComparer.Ordinal).ToArray();
                    SystemInterfaceAttribute system = type.GetCustomAttributes(typeof(SystemInterfaceAttribute), false).OfType<SystemInterfaceAttribute>().FirstOrDefault();
                    systemItf = system == null ? null : system.Interface;
                }
                catch (Exception)
                {
                    continue;   // a class the runtime cannot lay out (WPF under Mono)
                }
                yield return new TypeInformation(typeGuid.Guid, type.FullName, systemItf, itfs, owner);
            }
        }

        /// <summary>The stamp of a plug-in file: it changes when the file is replaced.</summary>
        internal static string Stamp(string path)
        {
            var file = new FileInfo(path);
            return file.Length + "/" + file.LastWriteTimeUtc.Ticks;
        }

        internal static void Write(string cacheFile, IDictionary<string, string> stamps, IEnumerable<PlugInInformation> plugIns)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
            using (var writer = new XmlTextWriter(cacheFile, Encoding.UTF8) { Formatting = Formatting.Indented })
            {
                writer.WriteStartElement("PlugInCache");
                foreach (PlugInInformation info in plugIns)
                {
                    writer.WriteStartElement("PlugIn");
                    writer.WriteAttributeString("Guid", info.Name.Guid.ToString("B"));
                    writer.WriteAttributeString("Version", info.Name.Version.ToString());
                    writer.WriteAttributeString("File", info._stCodeBase);
                    writer.WriteAttributeString("stamp", stamps[info._stCodeBase]);
                    writer.WriteAttributeString("assemblyName", info.AssemblyName);
                    Optional(writer, "title", info.Title);
                    Optional(writer, "company", info.Company);
                    Optional(writer, "copyright", info.Copyright);
                    Optional(writer, "product", info.Product);
                    Optional(writer, "description", info.Description);
                    Optional(writer, "key", info.PlugInKey);
                    foreach (CultureInfo culture in info.Cultures)
                        writer.WriteElementString("Culture", culture.Name);
                    foreach (TypeInformation type in info.TypeInfos)
                    {
                        writer.WriteStartElement("Type");
                        writer.WriteAttributeString("guid", type.TypeGuid.ToString());
                        writer.WriteAttributeString("name", type.TypeName);
                        Optional(writer, "systemItf", type.SystemItf);
                        foreach (string itf in type.ItfTypes)
                            writer.WriteElementString("Itf", itf);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        static void Optional(XmlWriter writer, string name, string value)
        {
            if (value != null)
                writer.WriteAttributeString(name, value);
        }

        /// <summary>The plug-ins of the cache file with the stamps of their files; empty when there is no readable file.</summary>
        internal static List<PlugInInformation> Read(string cacheFile, IDictionary<string, string> stamps)
        {
            var result = new List<PlugInInformation>();
            if (!File.Exists(cacheFile))
                return result;
            var doc = new XmlDocument();
            try
            {
                doc.Load(cacheFile);
            }
            catch (XmlException)
            {
                return result;
            }
            foreach (XmlElement element in doc.DocumentElement.GetElementsByTagName("PlugIn"))
            {
                var name = new PlugInName(new Guid(element.GetAttribute("Guid")), new Version(element.GetAttribute("Version")));
                var info = new PlugInInformation
                {
                    _stCodeBase = element.GetAttribute("File"),
                    AssemblyName = element.GetAttribute("assemblyName"),
                    Name = name,
                    Title = Value(element, "title"),
                    Company = Value(element, "company"),
                    Copyright = Value(element, "copyright"),
                    Product = Value(element, "product"),
                    Description = Value(element, "description"),
                    PlugInKey = Value(element, "key"),
                    LicenseProtectionData = new string[0],
                    Cultures = element.GetElementsByTagName("Culture").Cast<XmlElement>().Select(c => CultureInfo.GetCultureInfo(c.InnerText)).ToArray(),
                    TypeInfos = element.GetElementsByTagName("Type").Cast<XmlElement>().Select(t => new TypeInformation(
                        new Guid(t.GetAttribute("guid")), t.GetAttribute("name"), Value(t, "systemItf"),
                        t.GetElementsByTagName("Itf").Cast<XmlElement>().Select(i => i.InnerText).ToArray(), name)).ToArray(),
                };
                stamps[info._stCodeBase] = element.GetAttribute("stamp");
                result.Add(info);
            }
            return result;
        }

        static string Value(XmlElement element, string name)
        {
            return element.HasAttribute(name) ? element.GetAttribute(name) : null;
        }
    }
}
