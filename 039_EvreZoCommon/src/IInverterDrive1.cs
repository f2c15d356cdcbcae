using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace EvreZo.Common
{
	/// <summary>
    /// Represents the concept of an Inverter Drive.
    /// A Drive expoes a collection of IParameter classes that may be viewed and edited on the drive
    /// using a PGMTool.
    /// </summary>
    [ReleasedInterface]
    public interface IInverterDrive1 : IInverterDrive
    {

        /// <summary>
        /// Indicates that this Inverter Drive Object requires a download from Elrevia
        /// as opposed to just having its parameters updated.
        /// </summary>
        bool? IsDownloadRequired { get; set; }

        /// <summary>
        /// Null until a parameter read has been tried. After that it tells whether the read
        /// succeeded.
        /// </summary>
        bool? IsParameterReadOk { get; set; }

    }
}
