using System;

namespace CodeBase.Guids
{
    /// <summary>
    /// Type guids of the command categories that the protocol commands join.
    /// </summary>
    public static class CommandCategoryGuids
    {
        /// <summary>
        /// The device repository's "Device" command category.
        /// </summary>
        public static readonly Guid DeviceCommandCategoryGuid = new Guid("{61ACA6D6-F298-47be-972E-99601E7E9410}");
    }
}
