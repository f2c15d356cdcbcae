/*
 * Loads icons and images from the engine's resource manager. Each one is keyed by the Strings type
 * and by the fixed RES_PREFIX namespace prefix joined to the given name.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System.Drawing;

namespace PELTELOR.ElreVia.Composer
{
	internal static class MiscHelpers
	{
		const string RES_PREFIX = "PELTELOR.ElreVia.Composer.Resources.";

		static Type GetResourceType () {
			return typeof(Strings);
		}

		static IResourceManager ResMan () {
			return SystemInstances.Engine.ResourceManager;
		}

		public static Icon LoadIcon (string stName) {
			return ResMan().GetIcon (GetResourceType(), RES_PREFIX + stName);
		}

		public static Image LoadImage (string stName) {
			Bitmap bitmap = ResMan().GetBitmap (GetResourceType(), RES_PREFIX + stName);
			// Pixels of colour (0, 128, 128) are made transparent in the loaded bitmap, and that
			// same bitmap is returned.
			bitmap.MakeTransparent (Color.FromArgb (0, 128, 128));
			return bitmap;
		}

	}

}
