/*
 * Defines the outstation device editor, whose CreatePages override builds four editor pages
 * (application layer, data link layer, mapping and custom request) and hands each one the same
 * DeviceEditorFrame.
 */
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Components;

namespace Dnp3.Client.ModulePages
{
    /// <summary>
    ///  Windows.Forms form containing all tabs for a Dnp3 Outstation.
    /// </summary>
    [TypeGuid("{8ea840a6-934c-4a36-ad6c-6a1c7389fd64}")]
    public class OutstationDeviceEditor : CodeBaseUI.DeviceEditor.AbstractDeviceEditor
    {
        ///<inheritdoc />
        [SuppressMessage(
            "Microsoft.Reliability",
            "CA2000:DisposeObjectsBeforeLosingScope",
            Justification = "This rule does not apply here.")]
        protected override void CreatePages()
        {
            // This page's constructor builds its control at once, and that control binds its
            // fields through deviceEditorFrame.Editor, so DeviceEditorFrame must already be set
            // when CreatePages runs.
            AddEditorPages(new OutstationApplicationLayerPage(DeviceEditorFrame));
            AddEditorPages(new OutstationDataLinkLayerPage(DeviceEditorFrame));
            AddEditorPages(new OutstationMappingPage(DeviceEditorFrame));
            AddEditorPages(new OutstationCustomRequestPage(DeviceEditorFrame));
        }
    }
}
