namespace PELTELOR.ElreVia.LibManEditor
{
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.LibManObject;

    /// <summary>
    /// Node of the tree table that carries a library profile entry. Filtering code reads the entry
    /// through this interface to decide Hide, Show or NotApplicable.
    /// </summary>
    internal interface IProfileEntryNode : ITreeTableNode
    {
        #region Properties

        /// <summary>
        /// The encapsulated ILibraryProfileEntry.
        /// </summary>
        ILibraryProfileEntry Entry { get; }

        #endregion
    }

    /// <summary>
    /// Return values for <c>LibraryBrowserModel.FilterEntryMatches</c>.
    /// </summary>
    internal enum FilterEntryMatch
    {
        /// <summary>
        /// Not applicable. The filter entry does not specify what to do in this case, do __NOT__ change the state.
        /// </summary>
        NotApplicable,
        
        /// <summary>
        /// The item should be hidden.
        /// </summary>
        Hide,

        /// <summary>
        /// The item should be shown.
        /// </summary>
        Show
    }
}
