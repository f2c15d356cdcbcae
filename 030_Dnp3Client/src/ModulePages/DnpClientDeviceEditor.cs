/*
 * Device editor that shows one general-parameters page.
 */
using CodeBaseUI.DeviceEditor;
using PELTELOR.ElreVia.Core.Components;
using System.Diagnostics.CodeAnalysis;

namespace Dnp3.Client.ModulePages
{
    [TypeGuid("{3c3b7119-4e54-4971-9dbc-aabda995ed0d}")]
    public class DnpClientDeviceEditor : AbstractDeviceEditor
    {
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope",
            Justification = "This rule does not apply here.")]
        protected override void CreatePages()
        {
            // The new page goes straight to AddEditorPages and no local reference is kept, which
            // is the case the CA2000 suppression above covers.
            AddEditorPages(new DnpClientGeneralParametersPage(DeviceEditorFrame));
        }
    }
}
