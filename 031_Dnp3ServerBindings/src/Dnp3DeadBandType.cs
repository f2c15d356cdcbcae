using CodeBase.Grid;

namespace Dnp3.Server.Bindings
{
    /// <summary>
    /// The available dead band types for analogs.
    /// </summary>
    public enum Dnp3DeadBandType
    {
        /// <summary>
        /// Dead band is disabled.
        /// </summary>
        [DescriptionLocalizedAttribute( typeof( Strings ), "Dnp3DeadBandType_Disabled" )]
        Disabled = 0,

        /// <summary>
        /// Dead band is absolute.
        /// </summary>
        [DescriptionLocalizedAttribute( typeof( Strings ), "Dnp3DeadBandType_Absolute" )]
        Absolute = 1,

        /// <summary>
        /// Dead band is integrated.
        /// </summary>
        [DescriptionLocalizedAttribute( typeof( Strings ), "Dnp3DeadBandType_Integrated" )]
        Integrated = 2,
    }
}
