namespace Iec104.Server.ModulePages
{
    using CodeBaseUI.DeviceEditor;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.DeviceObject;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Editor pages for IEC 104 server devices
    /// </summary>
    [TypeGuid("{964A5879-5D42-4E7F-84A4-8F90A5D1CC9D}")]
    public class Iec104ServerDeviceEditor : AbstractDeviceEditor
    {
        /// <summary>
        /// Creates the editor pages of this instance.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.")]
        protected override void CreatePages()
        {
            // This editor has a single page. The frame is passed on so that page's parameter
            // loader works against this editor.
            AddEditorPages(new Iec104ServerGeneralParametersPage(DeviceEditorFrame));
        }
    }

    /// <summary>
    /// Factory of IEC 104 server device editors
    /// </summary>
    [TypeGuid("{FF9078E9-6A7F-4EF0-B80E-3FB9E96BD55A}")]
    public class Iec104ServerDeviceEditorFactory : IDeviceEditorFactory
    {
        /// <summary>
        /// Creates the device editor.
        /// </summary>
        /// <param name="deviceObject">The device object.</param>
        /// <param name="paramFilter">The parameter filter.</param>
        /// <returns>The device editor.</returns>
        public IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter)
        {
            // Returns a new editor for each call, whatever device object is passed.
            return new Iec104ServerDeviceEditor();
        }

        /// <summary>
        /// Gets the match for given device object and this editor.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Return a negative number if editor is not suitable for the given device.
        /// Otherwise the return value must be a positive number ranked using the following ranges:
        /// <list type="table">
        /// <item>
        /// <term>300 - 399</term>
        /// <description>Provided by the device itself, see <see cref="IDevice.GetEditorMatch"/></description>
        /// </item>
        /// <item>
        /// <term>400 - 499</term>
        /// <description>If this factory is originally provided by an implicitly referenced plugin.</description>
        /// </item>
        /// <item>
        /// <term>799 - 1000</term>
        /// <description>If a ModuleIdentification exists.</description>
        /// </item>
        /// </list>
        /// </para>
        /// </remarks>
        /// <param name="deviceObject">The device object.</param>
        /// <returns>The match.</returns>
        public int GetMatch(IDeviceObject deviceObject)
        {
            // Check the module ID to verify if the deviceObject is compatible
            if (deviceObject.DeviceIdentification.Id != "160E 1041" || deviceObject.DeviceIdentification is PELTELOR.ElreVia.Core.Device.IModuleIdentification)
            {
                // The id comparison is ordinal and case-sensitive. Any other id, or an
                // identification that is a module identification, is rejected.
                return -1;
            }

            // 1000 = From IDeviceIdentification
            return 1000;
        }
    }
}
