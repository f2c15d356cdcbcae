// Stand-in for the platform's component manager: how the references of a plug-in assembly
// resolve. Unsigned references are the plug-in's interface assemblies, looked for beside it, in the
// root folder and the platform's folder; signed ones that are not the framework's are binaries,
// looked for there and in the additional search folders, then in the global assembly cache.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace PELTELOR.ElreVia.Core.Components
{
    public partial class ComponentManager
    {
        public class RelatedFile
        {
            public RelatedFile(string stRelPath, string stType)
            {
                RelPath = stRelPath;
                Type = stType;
            }

            /// <summary>The path relative to the assembly's folder, folders separated by '\'.</summary>
            public string RelPath { get; private set; }

            public string Type { get; private set; }
        }

        public class ReferencedAssembly
        {
            [Flags]
            public enum AssemblyResolutionType
            {
                None = 0,
                ValidRootPlugin = 1,
                ValidInterfaceAssembly = 2,
                ValidGacBinary = 4,
                MissingInterfaceInstalledInGac = 8,
                MissingAssemblyComponent = 16,
                MissingInterfaceNotInComponents = 32,
                MissingInterfaceInstalledLocally = 64,
                ScanFailure = 128,
                DashmanifestAssembly = 256,
                Assembly = ValidInterfaceAssembly,
                DotnetAssembly = ValidGacBinary,
                Failed = MissingInterfaceInstalledInGac | MissingAssemblyComponent | MissingInterfaceNotInComponents | MissingInterfaceInstalledLocally | ScanFailure,
            }

            public string FullName { get; internal set; }

            /// <summary>The file it resolved to, or null.</summary>
            public string Location { get; internal set; }

            public AssemblyResolutionType ResolutionType { get; internal set; }

            public string Explanation { get; internal set; }

            public ICollection<RelatedFile> RelatedFiles { get; internal set; }
        }

        /// <summary>The resolution types under the names of the platform version that had no flags.</summary>
        public static class AssemblyResolutionType
        {
            public const ReferencedAssembly.AssemblyResolutionType NotFound = ReferencedAssembly.AssemblyResolutionType.MissingAssemblyComponent;

            public const ReferencedAssembly.AssemblyResolutionType NotFoundInPlugInDirs = ReferencedAssembly.AssemblyResolutionType.MissingInterfaceInstalledInGac;
        }

        static readonly string[] FRAMEWORK_TOKENS = { "b77a5c561934e089", "b03f5f7f11d50a3a", "31bf3856ad364e35", "cc7b13ffcd2ddd51" };

        /// <summary>
        /// The plug-in and every assembly it needs, each with how it resolved; the names of those
        /// that did not resolve go to failedReferences. A file that is no assembly throws
        /// FileIsNotAPlugInException.
        /// </summary>
        public ICollection<ReferencedAssembly> ResolvePluginDependencies(string plugInPath, out ICollection<string> failedReferences)
        {
            var result = new List<ReferencedAssembly>();
            var failed = new List<string>();
            failedReferences = failed;
            Assembly root;
            try
            {
                root = Assembly.LoadFrom(plugInPath);
            }
            catch (Exception ex)
            {
                throw new FileIsNotAPlugInException(string.Format("The file '{0}' is no plug-in: {1}", plugInPath, ex.Message), ex) { Reason = ex };
            }
            string folder = Path.GetDirectoryName(Path.GetFullPath(plugInPath));
            result.Add(Referenced(root.FullName, Path.GetFullPath(plugInPath), ReferencedAssembly.AssemblyResolutionType.ValidRootPlugin, "plug-in"));
            var seen = new HashSet<string> { root.GetName().Name };
            var todo = new Queue<AssemblyName>(References(root, result[0]));
            while (todo.Count > 0)
            {
                AssemblyName name = todo.Dequeue();
                if (!seen.Add(name.Name))
                    continue;
                byte[] token = name.GetPublicKeyToken();
                string stToken = token == null ? "" : BitConverter.ToString(token).Replace("-", "").ToLowerInvariant();
                if (FRAMEWORK_TOKENS.Contains(stToken))
                    continue;
                ReferencedAssembly reference;
                if (stToken.Length == 0)
                {
                    string file = new[] { folder, RootFolder, CommonFolder }.Select(f => Path.Combine(f, name.Name + ".dll")).FirstOrDefault(File.Exists);
                    reference = file != null
                        ? Referenced(name.FullName, file, ReferencedAssembly.AssemblyResolutionType.ValidInterfaceAssembly, "interface assembly")
                        : Referenced(name.FullName, null, ReferencedAssembly.AssemblyResolutionType.MissingAssemblyComponent, "not found beside the plug-in nor in the root folder");
                }
                else
                {
                    string file = new[] { folder, RootFolder, CommonFolder }.Concat(_gacSearchPathes.Select(p => Path.Combine(folder, p)))
                        .SelectMany(f => new[] { Path.Combine(f, name.Name + ".dll"), Path.Combine(f, name.Name, name.Version.ToString(), name.Name + ".dll") })
                        .FirstOrDefault(File.Exists);
                    if (file != null)
                        reference = Referenced(name.FullName, file, ReferencedAssembly.AssemblyResolutionType.ValidGacBinary, "binary");
                    else
                    {
                        string inGac = null;
                        try
                        {
                            inGac = Assembly.Load(name).Location;
                        }
                        catch (Exception)
                        {
                        }
                        reference = inGac != null
                            ? Referenced(name.FullName, inGac, ReferencedAssembly.AssemblyResolutionType.MissingInterfaceInstalledInGac, "only in the global assembly cache")
                            : Referenced(name.FullName, null, ReferencedAssembly.AssemblyResolutionType.MissingAssemblyComponent, "not found in the search folders nor in the global assembly cache");
                    }
                }
                result.Add(reference);
                if ((reference.ResolutionType & ReferencedAssembly.AssemblyResolutionType.Failed) != 0)
                    failed.Add(reference.FullName);
                else if (reference.ResolutionType == ReferencedAssembly.AssemblyResolutionType.ValidInterfaceAssembly)
                {
                    try
                    {
                        foreach (AssemblyName inner in References(Assembly.LoadFrom(reference.Location), reference))
                            todo.Enqueue(inner);
                    }
                    catch (Exception ex)
                    {
                        reference.ResolutionType = ReferencedAssembly.AssemblyResolutionType.ScanFailure;
                        reference.Explanation = ex.Message;
                        failed.Add(reference.FullName);
                    }
                }
            }
            return result;
        }

        static ReferencedAssembly Referenced(string fullName, string location, ReferencedAssembly.AssemblyResolutionType type, string explanation)
        {
            var related = new List<RelatedFile>();
            if (location != null)
                foreach (CultureInfo culture in PlugInReader.SatelliteCultures(location))
                    related.Add(new RelatedFile(culture.Name + "\\" + Path.GetFileNameWithoutExtension(location) + ".resources.dll", "SatelliteAssembly"));
            return new ReferencedAssembly { FullName = fullName, Location = location, ResolutionType = type, Explanation = explanation, RelatedFiles = related };
        }

        static IEnumerable<AssemblyName> References(Assembly assembly, ReferencedAssembly reference)
        {
            return assembly.GetReferencedAssemblies();
        }
    }
}
