// Stand-in for the platform: what the plug-in cache knows of one plug-in version, read from its
// assembly (name, descriptive attributes, classes with a type guid) and where it is installed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace PELTELOR.ElreVia.Core.Components
{
    public class PlugInInformation : IPlugInInformation
    {
        // The assembly file of the plug-in.
        internal string _stCodeBase;

        public PlugInName Name { get; internal set; }

        public string CodeBase
        {
            get { return _stCodeBase; }
        }

        public string AssemblyName { get; internal set; }

        public string Title { get; internal set; }

        public string Company { get; internal set; }

        public string Copyright { get; internal set; }

        public string Product { get; internal set; }

        public string Description { get; internal set; }

        /// <summary>The licence key the plug-in needs, or null.</summary>
        public string PlugInKey { get; internal set; }

        public string[] LicenseProtectionData { get; internal set; }

        public TypeInformation[] TypeInfos { get; internal set; }

        public IEnumerable<TypeInformation> TypeInfosFast
        {
            get { return TypeInfos; }
        }

        /// <summary>The cultures of the satellite assemblies beside the plug-in.</summary>
        public CultureInfo[] Cultures { get; internal set; }

        public IEnumerable<CultureInfo> CulturesFast
        {
            get { return Cultures; }
        }

        /// <summary>A hash over the plug-in's files (names and, with the flag, contents), in order of their names.</summary>
        public string CalculateChecksum(CalculateChecksumFlags flags)
        {
            string folder = Path.GetDirectoryName(_stCodeBase);
            var files = new List<string> { _stCodeBase };
            foreach (CultureInfo culture in Cultures ?? new CultureInfo[0])
                files.Add(Path.Combine(folder, culture.Name, Path.ChangeExtension(Path.GetFileName(_stCodeBase), ".resources.dll")));
            using (var md5 = MD5.Create())
            {
                foreach (string file in files.OrderBy(f => f, StringComparer.Ordinal))
                {
                    byte[] name = Encoding.UTF8.GetBytes(file.Substring(folder.Length).ToLowerInvariant());
                    md5.TransformBlock(name, 0, name.Length, null, 0);
                    if (flags == CalculateChecksumFlags.FileNameAndFileData && File.Exists(file))
                    {
                        byte[] data = File.ReadAllBytes(file);
                        md5.TransformBlock(data, 0, data.Length, null, 0);
                    }
                }
                md5.TransformFinalBlock(new byte[0], 0, 0);
                return BitConverter.ToString(md5.Hash).Replace("-", "");
            }
        }
    }
}
