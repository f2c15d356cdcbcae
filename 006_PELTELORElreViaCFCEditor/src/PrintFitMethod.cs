namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Used to hold the user preference settings chosen on the print preview by the user.
    /// </summary>
    public enum PrintFitMethod
    {
        /// <summary>
        /// The CFC picture will be zoomed so that it fits on the page
        /// </summary>
        Poster,

        /// <summary>
        /// The CFC picture will be split over multiple pages to appear in its original size. Pages may contain only a part of items.
        /// </summary>
        Page
    }
}
