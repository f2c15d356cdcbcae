/*
 * Orders library browser nodes first by node kind and then by their text. Category nodes sort
 * after every other kind, and title-company nodes sort before categories but after the rest.
 * Version nodes and title-version-company nodes sort before any other kind. Numeric versions are
 * listed newest first, while versions that do not parse use a case-insensitive ordinal text
 * comparison. Objects of any other type compare as equal.
 */
using System;
using System.Collections;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Class implementing the <see cref="IComparer"/> interface for comparing the nodes of the
    /// library browser.
    /// </summary>
    class LibraryBrowserComparer : IComparer
    {
        #region Fields

        /// <summary>
        /// Shared instance; the comparer keeps no state, so one object can serve every sort.
        /// </summary>
        public static readonly LibraryBrowserComparer Singleton = new LibraryBrowserComparer();

        #endregion

        #region IComparer implementation

        public int Compare(object x, object y)
        {
            if (x is LibraryCategoryNode)
            {
                if (y is LibraryCategoryNode)
                {
                    return String.Compare(((LibraryCategoryNode)x).Category, ((LibraryCategoryNode)y).Category, StringComparison.OrdinalIgnoreCase);
                }
                // Any y that is not a category sorts before a category, which places categories
                // last.
                return 1;
            }
            if (x is LibraryTitleCompanyNode)
            {
                if (y is LibraryCategoryNode)
                {
                    return -1;
                }
                else if (y is LibraryTitleCompanyNode)
                {
                    // Title and company are joined into one string and compared
                    // case-insensitively, without regard to culture.
                    return String.Compare(((LibraryTitleCompanyNode)x).Title + ((LibraryTitleCompanyNode)x).Company,
						((LibraryTitleCompanyNode)y).Title + ((LibraryTitleCompanyNode)y).Company, StringComparison.OrdinalIgnoreCase);
                }
                return 1;
            }
            if (x is LibraryVersionNode)
            {
                if (y is LibraryVersionNode)
                {
                    string ver1 = ((LibraryVersionNode)x).Version;
                    string ver2 = ((LibraryVersionNode)y).Version;
                    // The wildcard "*" is turned into "A", which Version.TryParse cannot parse, so
                    // a wildcard always takes the text comparison below.
                    if (ver1 == "*")
                    {
                        ver1 = "A";
                    }
                    if (ver2 == "*")
                    {
                        ver2 = "A";
                    }
                    Version v1;
                    Version v2;
                    Version.TryParse(ver1, out v1);
                    Version.TryParse(ver2, out v2);
                    if (v1 != null && v2 != null)
                    {
                        // Numerical version: Sort in descending order (newer versions first)
                        int v = -v1.CompareTo(v2);
                        return v;
                    }
                    else
                    {
                        // Alphabetical version: Sort by name
                        return String.Compare(ver1, ver2, StringComparison.OrdinalIgnoreCase);
                    }
                }
                // A version node sorts before any node that is not a version node.
                return -1;
            }
            if (x is LibraryTitleVersionCompanyNode)
            {
                if (y is LibraryTitleVersionCompanyNode)
                {
                    return String.Compare(((LibraryTitleVersionCompanyNode)x).Title + ((LibraryTitleVersionCompanyNode)x).Version + ((LibraryTitleVersionCompanyNode)x).Company,
						((LibraryTitleVersionCompanyNode)y).Title + ((LibraryTitleVersionCompanyNode)y).Version + ((LibraryTitleVersionCompanyNode)y).Company, StringComparison.OrdinalIgnoreCase);
                }
                return -1;
            }
            return 0;
        }

        #endregion
    }
}
