using System.Diagnostics.CodeAnalysis;

namespace Dnp3.Server.Bindings
{
    /// <summary>
    /// Controls whether the connection is IP based or serial port based.
    /// </summary>
    [SuppressMessage( "Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue", Justification = "The None value is not permitted." )]
    public enum Dnp3ConnectionMode
    {
        /// <summary>
        /// IP connection mode.
        /// </summary>
        IP = 1,

        /// <summary>
        /// COM port connection mode.
        /// </summary>
        Port = 2
    }
}
