/*
 * Device editor for CPU internal points whose only page is a CpuInternalPointsPage built on the
 * editor frame the base class provides.
 */
using PELTELOR.ElreVia.Core.Components;
using CodeBaseUI.DeviceEditor;
using System.Diagnostics.CodeAnalysis;

namespace InternalPoints.ModulePages
{
    [TypeGuid("{133c5e90-0636-4043-a566-90660e0ca157}")]
    public class CpuDeviceEditor : AbstractDeviceEditor
    {
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.")]
        protected override void CreatePages()
        {
            AddEditorPages(new CpuInternalPointsPage(DeviceEditorFrame));
        }
    }
}
