using System;

using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
    internal static class ToogleTapLinkStorageFormatUpdater
    {
        /// <summary>
        /// Same plugin guid as the inverted link updater; only the required version differs.
        /// </summary>
        private static Guid PLUGIN_GUID = new Guid("{AFCD5446-4914-4fe7-BB78-9BFFEB70FD17}");
        private static Version VERSION_3_5_7 = new Version(3, 5, 7, 0);

        internal static bool UpdateStorageFormatIfNeccesario(int iProjectHandle, Guid owningObjectGuid)
        {
            return StorageFormatUpdater.UpdateStorageFormatIfNecessary(iProjectHandle, owningObjectGuid, PLUGIN_GUID, VERSION_3_5_7);
        }
    }
}
