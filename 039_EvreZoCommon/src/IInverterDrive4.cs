/*
 * Adds SD card and project archive state, plus the required power stack, comms option and IO
 * option strings; all but ProjectArchivePresent are settable.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace EvreZo.Common
{
	/// <summary>
    /// IInverterDrive4.
    /// </summary>
    [ReleasedInterface]
    public interface IInverterDrive4 : IInverterDrive3
    {
        bool SDCardReady { get; set; }
        bool ProjectArchivePresent { get; }

        String PowerStackRequired { get; set; }
        String CommsOptionRequired { get; set; }
        String IoOptionRequired{ get; set; }

    }
}
