namespace EvreZo.Common.Plugin.DriveCustomization.Managers
{
    using EvreZo.Common.SoftParameters;

    /// <summary>
    /// Numbers parameter tags: NextTagId derives the next tag from the last parameter; ReOrderTags
    /// reports success.
    /// </summary>
    public interface IParameterTagManager
    {
        /// <summary>
        /// Gets the next tag identifier.
        /// </summary>
        /// <param name="lastParameter">The last parameter.</param>
        long NextTagId(ISoftParameter3 lastParameter);

        /// <summary>
        /// Re orders the tags.
        /// </summary>
        bool ReOrderTags();
    }
}
