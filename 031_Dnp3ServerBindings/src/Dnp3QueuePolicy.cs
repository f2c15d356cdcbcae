namespace Dnp3.Server.Bindings
{
    /// <summary>
    /// An enumeration of the various queueing methods
    /// available for deciding which events to overwrite
    /// when the queue becomes full.
    /// </summary>
    public enum Dnp3QueuePolicy
    {
        /// <summary>
        /// Erase all events in the queue.
        /// </summary>
        Erase,

        /// <summary>
        /// Overwrite the oldest event.
        /// </summary>
        Oldest,

        /// <summary>
        /// Overwrite the most recent event.
        /// </summary>
        Recent
    }
}
