using System.Diagnostics.CodeAnalysis;

namespace Dnp3.Server.Bindings
{
    /// <summary>
    /// The available transmission modes for analog in events.
    /// </summary>
    [SuppressMessage( "Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames", Justification = "This is a false positive for this warning due to the Events word." )]
    public enum Dnp3TransmissionModeAnalogInputEvents
    {
        /// <summary>
        /// All events one by one (QUAMEVIK).
        /// </summary>
        AllEventsQUAMEVIK = 0,

        /// <summary>
        /// Most recent event (only one event at a time).
        /// </summary>
        MostRecentEvents = 1
    }
}
