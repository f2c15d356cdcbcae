/*
 * Builds the CPU device's editor pages. Five pages are added unconditionally, in a fixed order. A
 * sixth page, for events routing, is appended only when the shared matcher accepts the device
 * identification.
 */
using System.Windows.Forms;
using CodeBase.DeviceBinding;
using CodeBaseUI.DeviceEditor;
using Hadron.Bindings;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;

namespace Hadron.ModulePages
{
    /// <summary>
    /// Code-only implementation of <see cref="IDeviceEditor"/>.
    /// </summary>
    [TypeGuid("{A5D133E6-61DF-4ba3-B4D4-B259B976BA2B}")]
    public class CpuDeviceEditor : AbstractDeviceEditor
    {
        /// <summary>
        /// A single static matcher instance is shared by every CpuDeviceEditor.
        /// </summary>
        private static readonly CpuEventsRoutingMatch EventRoutingMatch = new CpuEventsRoutingMatch();

        #region AbstractDeviceEditor members

        /// <inheritdoc/>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.")]
        protected override void CreatePages()
        {
            // Pages are handed to AddEditorPages in the order of these calls.
            AddEditorPages(new CpuParametersPage(DeviceEditorFrame));
            AddEditorPages(new CpuSynchronismPage(DeviceEditorFrame));
            AddEditorPages(new CpuAlarmsPage(DeviceEditorFrame));
            AddEditorPages(new CpuEngineeringPage(DeviceEditorFrame));
            AddEditorPages(new CpuEventsGroupingPage(DeviceEditorFrame));

            // The identification is read only after the five fixed pages exist, because it decides
            // only whether the optional page is added.
            var deviceObject = DeviceEditorFrame.GetDeviceObject(false);
            var id = deviceObject.DeviceIdentification;
            if (EventRoutingMatch.IsMatch(id))
            {
                // When present, this page is added last, after the events grouping page.
                AddEditorPages(new CpuEventsRoutingPage(DeviceEditorFrame));
            }
        }

        #endregion
    }
}
