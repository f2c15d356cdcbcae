using PELTELOR.ElreVia.Core.Components;

namespace Iec104.Client.ModulePages
{
    /// <summary>
    /// Registered under this GUID; the base constructor ties it to the editor type
    /// ControlledStationDeviceEditor with the key "0".
    /// </summary>
    [TypeGuid("{6c6b4a87-4711-4935-aacd-e619e073d813}")]
    public class ControlledStationDeviceEditorFactory : AbstractDeviceEditorFactory
    {
        /// <summary>
        /// Initializes a new instance of the ControlledStationDeviceEditorFactory class.
        /// </summary>        
        public ControlledStationDeviceEditorFactory() : base("0", typeof(ControlledStationDeviceEditor))
        {
        }
    }
}
