/*
 * Device editor whose single page is the terminal general-parameters page, created from the
 * editor's frame when the base class asks for pages.
 */
using CodeBaseUI.DeviceEditor;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using System.Diagnostics.CodeAnalysis;

namespace Dnp3.Client.ModulePages
{
    [TypeGuid("{4572367d-00f6-421d-91c4-06c89f5c1d75}")]
    public class TerminalDeviceEditor : AbstractDeviceEditor
    {
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.")]
        protected override void CreatePages()
        {
            this.AddEditorPages(new TerminalGeneralParametersPage(this.DeviceEditorFrame));
        }
    }
}
