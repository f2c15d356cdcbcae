/*
 * Adds read-only access to the drive's selected macro, both as an integer id and as a string.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace EvreZo.Common
{
	/// <summary>
    /// IInverterDrive3.
    /// </summary>
    [ReleasedInterface]
    public interface IInverterDrive3 : IInverterDrive2
    {
        int SelectedMacroId { get; }
        string SelectedMacroString{ get; }

    }
}
