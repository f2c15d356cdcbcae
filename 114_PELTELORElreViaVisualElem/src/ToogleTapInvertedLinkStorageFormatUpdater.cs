using System;

using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
	internal static class ToogleTapInvertedLinkStorageFormatUpdater
	{
		/// <summary>
		/// The same plugin identity as in ToogleTapLinkStorageFormatUpdater; only the required
		/// version differs.
		/// </summary>
		private static Guid PLUGIN_GUID = new Guid("{AFCD5446-4914-4fe7-BB78-9BFFEB70FD17}");
		private static Version REQUIRED_FORMAT = new Version(3, 5, 9, 0);

        internal static bool UpdateStorageFormatIfNeccesario(int iProjectHandle, Guid owningObjectGuid)
        {
            return StorageFormatUpdater.UpdateStorageFormatIfNecessary(iProjectHandle, owningObjectGuid, PLUGIN_GUID, REQUIRED_FORMAT);
        }

        internal static bool IsStorageFormatUpToDate(int iProjectHandle)
        {
            return StorageFormatUpdater.IsStorageFormatUpToDate(iProjectHandle, PLUGIN_GUID, REQUIRED_FORMAT);
        }
	}
}
