/*
 * Builds the page set for the IEC 61850 server device editor. CreatePages always adds the mapping
 * page, then adds the advanced settings page only when a configuration option is on. Both pages
 * get this editor's DeviceEditorFrame.
 */
using CodeBaseUI.DeviceEditor;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Components;

namespace Hadron.ModulePages
{
    /// <summary>
    /// Iec61850ServerDeviceEditor implements device editor for IEC 61850 Server.
    /// </summary>
    [TypeGuid("{dcaab1ef-cfd2-43e1-a214-719bdc85dc9d}")]
    public class Iec61850ServerDeviceEditor : AbstractDeviceEditor
    {
        #region Abstract Methods

        /// <summary>
        /// Creates all device editor pages.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.")]
        protected override void CreatePages()
        {
            base.AddEditorPages(new Iec61850ServerMappingPage(this.DeviceEditorFrame));

            // The option is read on each CreatePages call. When it is false, the advanced settings
            // page and its control are never built.
            var showAdvancedSetting = ConfigurationOptions.ShowPageIec61850ServerAdvancedSettings.Value;
            if (showAdvancedSetting)
            {
                base.AddEditorPages(new Iec61850ServerAdvancedSettingsPage(this.DeviceEditorFrame));
            }
        }

        #endregion
    }
}
