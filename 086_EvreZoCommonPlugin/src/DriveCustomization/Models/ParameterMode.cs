namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    /// <summary>
    /// Parameter kind of an item; an unset field holds SingleParameter, the zero value.
    /// </summary>
    public enum ParameterMode
    {
        /// <summary>
        /// The single parameter
        /// </summary>
        SingleParameter,

        /// <summary>
        /// The alias parameter
        /// </summary>
        AliasParameter,

        /// <summary>
        /// The multi parameter
        /// </summary>
        MultiParameter
    }
}
