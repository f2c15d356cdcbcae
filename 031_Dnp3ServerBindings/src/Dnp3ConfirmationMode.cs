namespace Dnp3.Server.Bindings
{
    /// <summary>
    /// Controls when confirmations are requested from the Master.
    /// </summary>
    public enum Dnp3ConfirmationMode
    {
        /// <summary>
        /// Never accept confirmation from Master.
        /// </summary>
        Never,

        /// <summary>
        /// Sometimes accept confirmation from Master.
        /// </summary>
        Sometimes,

        /// <summary>
        /// Always accept confirmation from Master.
        /// </summary>
        Always
    }
}
