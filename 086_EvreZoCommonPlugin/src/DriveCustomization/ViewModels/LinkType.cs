namespace EvreZo.Common.Plugin.DriveCustomization.ViewModels
{
    /// <summary>
    /// Link direction; an unset field holds RightToLeft, not Normal.
    /// </summary>
    public enum LinkType
    {
        /// <summary>
        /// The right to left
        /// </summary>
        RightToLeft,

        /// <summary>
        /// The left to right
        /// </summary>
        LeftToRight,

        /// <summary>
        /// The normal
        /// </summary>
        Normal
    }
}
