namespace Iec104.Server.Bindings
{
    /// <summary>
    /// It specifies a transmission mode for a measurement event type (MET).
    /// </summary>
    public enum Iec104TransmissionModeAnalogInputEvents
    {
        /// <summary>
        /// All events are transmitted.
        /// </summary>
        AllEventsQUAMEVIK = 0,
        /// <summary>
        /// Only the most recent event is transmitted.
        /// </summary>
        MostRecentEvents = 1
    }
}
