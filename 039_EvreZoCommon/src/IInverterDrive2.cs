using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using System.Collections.ObjectModel;

namespace EvreZo.Common
{
	/// <summary>
    /// Represents the concept of an Inverter Drive.
    /// A Drive expoes a collection of IParameter classes that may be viewed and edited on the drive
    /// using a PGMTool.
    /// </summary>
    [ReleasedInterface]
    public interface IInverterDrive2 : IInverterDrive1
    { 
        /// <summary>
        /// These are well-known drive parameters that are exposed directly so the GUI can bind to
        /// them.
        /// </summary>
        IDataElementNode ActualSpeedPercent { get; }
        IDataElementNode ConfigFault { get; }
        IDataElementNode ControlWord { get; }
        IDataElementNode DriveOperatingState { get; }
        IDataElementNode DriveName { get; }
        IDataElementNode FirstTrip { get; }
        IDataElementNode LocalControl { get; }
        IDataElementNode Reference { get; }
        IDataElementNode SequencingState { get; }
        IDataElementNode StatusWord { get; }
        IDataElementNode TripHistory { get; }
        
        /// <summary>
        /// True when the drive runs in reverse direction.
        /// </summary>
        bool ReverseDirection { get; }

        /// <summary>
        /// Set when the drive reports a configuration fault.
        /// </summary>
        bool HasConfigFault { get; set; }
        /// <summary>
        /// Set when the drive reports a trip.
        /// </summary>
        bool HasTripFault { get; set; }

        /// <summary>
        /// Groups of parameters for each screen. They are observable so that bound views update.
        /// </summary>
        ObservableCollection<IDataElementNode> BasicDriveParameters { get; }
        ObservableCollection<IDataElementNode> DiagnosticParameters { get; }
        ObservableCollection<IDataElementNode> DriveSetpointParameters { get; }
        ObservableCollection<IDataElementNode> FavouriteParameters { get; }

    }
}
