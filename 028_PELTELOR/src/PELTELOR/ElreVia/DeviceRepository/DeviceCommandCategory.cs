/*
 * Command category reported by DeviceRepositoryCommand and DownloadMissingDevices; its text comes
 * from the engine's resource strings, and its GUID from the class's TypeGuid attribute.
 */
#region Using directives
using System;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
#endregion

namespace PELTELOR.ElreVia.DeviceRepository
{
    [TypeGuid("{61ACA6D6-F298-47be-972E-99601E7E9410}")]
    public class DeviceCommandCategory : ICommandCategory
    {
        public string Text
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DeviceCommandCategoryText");
            }
        }
        public string Description
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DeviceCommandCategoryDescription");
            }
        }

        public static Guid TypeGuid
        {
            get
            {
                // Reflection runs on each read; indexing [0] throws if the TypeGuid attribute is
                // absent from the class.
                return ((TypeGuidAttribute)typeof(DeviceCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
            }
        }
    }
}
