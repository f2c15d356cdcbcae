using System;
using System.Drawing;
using System.Resources;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Loads icons and images from the composer resources through the engine resource manager.
    /// </summary>
    internal static class MiscHelpers
    {
        // quasi hack: namespace & Type of our ressources
        private const string RES_PREFIX = "_3S.ElreVia.Composer.Resources.";
        /// <summary>
        /// Strings is used only as the anchor type for the resource lookup.
        /// </summary>
        private static Type GetResourceType() { 
            return typeof(Strings);
        }

        // Return resource-manager of composer plugin
        private static IResourceManager ResMan() {
            return SystemInstances.Engine.ResourceManager;
        }
 
        // Load icon/image associated with current assembly
        public static Icon LoadIcon(string stName) {        
            return ResMan().GetIcon(GetResourceType(), RES_PREFIX + stName);
        }

        public static Image LoadImage(string stName) {
            Image im = ResMan().GetBitmap(GetResourceType(), RES_PREFIX + stName);
            
            // make bitmap transparent:
            ((Bitmap)im).MakeTransparent(Color.FromArgb(0, 128, 128));
            return im;
        }
    }
}
