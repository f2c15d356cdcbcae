/*
 * Device editor for the controlled station. It builds exactly one page, the data link layer page,
 * and passes it the editor's frame.
 */
using System.Diagnostics.CodeAnalysis;
using CodeBaseUI.DeviceEditor;
using PELTELOR.ElreVia.Core.Components;

namespace Iec104.Client.ModulePages
{
    [TypeGuid("{fc03532e-fb45-4f80-ba05-48bc594c71a4}")]
    public class ControlledStationDeviceEditor : AbstractDeviceEditor
    {
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.")]
        protected override void CreatePages()
        {
            AddEditorPages(new ControlledStationDataLinkLayerPage(this.DeviceEditorFrame));
        }
    }    
}
