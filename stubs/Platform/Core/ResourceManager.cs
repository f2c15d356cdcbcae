// Stand-in for the platform's resource manager: strings come from the resource set named after the
// type, pictures from the manifest resources of the type's assembly. "_3S.ElreVia." and
// "PELTELOR.ElreVia." name the same resources.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core
{
    public class ResourceManager : IResourceManager
    {
        public static readonly ResourceManager Singleton = new ResourceManager();

        readonly Dictionary<Type, System.Resources.ResourceManager> _sets = new Dictionary<Type, System.Resources.ResourceManager>();

        System.Resources.ResourceManager GetSet(Type type)
        {
            lock (_sets)
            {
                System.Resources.ResourceManager set;
                if (!_sets.TryGetValue(type, out set))
                    _sets[type] = set = new System.Resources.ResourceManager(type.FullName, type.Assembly);
                return set;
            }
        }

        public string GetString(Type type, string stName)
        {
            try
            {
                return GetSet(type).GetString(stName);
            }
            catch (System.Resources.MissingManifestResourceException)
            {
                return null;
            }
        }

        /// <summary>
        /// Gives the manifest resource as an open Stream when one matches under either prefix, and
        /// only otherwise asks the resource set; a set that is missing gives null.
        /// </summary>
        public object GetObject(Type type, string stName)
        {
            Stream stream = OpenStream(type.Assembly, stName);
            if (stream != null)
                return stream;
            try
            {
                return GetSet(type).GetObject(stName);
            }
            catch (System.Resources.MissingManifestResourceException)
            {
                return null;
            }
        }

        public Icon GetIcon(Type type, string stName)
        {
            Stream stream = OpenStream(type.Assembly, stName);
            return stream == null ? null : new Icon(stream);
        }

        public Bitmap GetBitmap(Type type, string stName)
        {
            Stream stream = OpenStream(type.Assembly, stName);
            return stream == null ? null : new Bitmap(stream);
        }

        public Cursor GetCursor(Type type, string stName)
        {
            Stream stream = OpenStream(type.Assembly, stName);
            return stream == null ? null : new Cursor(stream);
        }

        /// <summary>Opens a manifest resource by its name under either prefix; null when missing.</summary>
        public static Stream OpenStream(Assembly assembly, string stName)
        {
            return assembly.GetManifestResourceStream(stName) ?? assembly.GetManifestResourceStream(OtherPrefix(stName));
        }

        /// <summary>The same name under the other of the two prefixes of one namespace.</summary>
        public static string OtherPrefix(string stName)
        {
            if (stName.StartsWith("_3S.ElreVia."))
                return "PELTELOR.ElreVia." + stName.Substring("_3S.ElreVia.".Length);
            if (stName.StartsWith("PELTELOR.ElreVia."))
                return "_3S.ElreVia." + stName.Substring("PELTELOR.ElreVia.".Length);
            return stName;
        }
    }
}
