#region Using Directives
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;
#endregion

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// This class implements a filter entry for the library manager filter
    /// </summary>
    internal class FilterEntry
    {
        #region Private Members

        /// <summary>
        /// One filter rule from target settings. It hides libraries under one category unless they
        /// fall under a listed show category or match a listed show library.
        /// </summary>
        private Guid _hideCategory;
        private Guid[] _showCategories;
        private string[] _showLibraries;
        #endregion

        #region Construction / Destruction

        /// <summary>
        /// Creates a filter entry from the given target settings section.
        /// </summary>
        internal FilterEntry(ITargetSection section)
        {
            if (section == null)
                throw new ArgumentNullException("section");
            
            // hide-category
            _hideCategory = new Guid(section.Settings["hide-category"].DefaultValue.ToString());

            // show-category
            LList<Guid> showCategories = new LList<Guid>();
            // show-library
            LList<String> showLibraries = new LList<String>();
            // The hide-category setting is required. show-category and show-library may appear any
            // number of times, including none, and are collected in settings order.
            for (int i = 0; i < section.Settings.Count; i++)
            {
                if (section.Settings[i].Name == "show-category")
                {
                    // The Guid constructor throws FormatException for a malformed category value.
                    showCategories.Add(new Guid(section.Settings[i].DefaultValue.ToString()));
                }
                else if (section.Settings[i].Name == "show-library")
                {
                    showLibraries.Add(section.Settings[i].DefaultValue.ToString());
                }
            }

            _showCategories = showCategories.ToArray();
            _showLibraries = showLibraries.ToArray();
        }
        #endregion
        #region Internal Methods

        /// <summary>
        /// Checks the given library against the filter entry.
        /// </summary>
        internal FilterEntryMatch Match(IManagedLibrary2 library, IManagedLibraryManager2 libraryManager)
        {
            // Returns NotApplicable when the library has no categories or none lies below the hide
            // category. Returns Show when a show rule matches, and Hide otherwise.
            Guid[] catIds = library.CategoryIds;

            // Return 'not applicable' if the current library has no categories assigned
            if (catIds == null)
                return FilterEntryMatch.NotApplicable;

            #region Check hide category -> not applicable

            bool bHideCategoryFound = false;

            // Check whether a category to be hid was found
            foreach (Guid categoryId in catIds)
            {
                ILibraryCategory category = libraryManager.GetLibraryCategory(categoryId);

                // Ancestors are walked, so the hide category also covers its subcategories. The
                // break leaves only this walk, and the remaining categories are still checked.
                while (category != null)
                {
                    if (category.Id == _hideCategory)
                    {
                        bHideCategoryFound = true;
                        break;
                    }

                    // Check the parent category as well
                    category = libraryManager.GetLibraryCategory(category.ParentCategoryId);
                }
            }

            // If the category wasn't found, it doesn't matter - not applicable
            if (!bHideCategoryFound)
                return FilterEntryMatch.NotApplicable;

            #endregion
            #region Check show category -> show

            // Check category
            if (_showCategories != null)
            {
                // Show categories are checked before show libraries and also match through
                // ancestor categories.
                foreach (Guid filterCategoryId in _showCategories)
                {
                    foreach (Guid categoryId in catIds)
                    {
                        ILibraryCategory libCategory = libraryManager.GetLibraryCategory(categoryId);

                        while (libCategory != null)
                        {
                            if (libCategory.Id == filterCategoryId)
                                return FilterEntryMatch.Show;
                            libCategory = libraryManager.GetLibraryCategory(libCategory.ParentCategoryId);
                        }
                    }
                }
            }

            // Check library
            if (_showLibraries != null)
            {
                foreach (string stDisplayName in _showLibraries)
                {
                    // Parse library name and company
                    string titlePattern, companyPattern;
                    AbstractVersion version;
                    // A NewestVersion pattern matches any version of the title and company. An
                    // ExactVersion must equal the library's version, and any other version kind
                    // never matches. Title and company comparisons are case-sensitive.
                    Common.ParseDisplayName(stDisplayName, out titlePattern, out version, out companyPattern);

                    //Only selected library should be shown
                    if (library.Title == titlePattern &&
                        library.Company == companyPattern &&
                        (version is NewestVersion ||
                        (version is ExactVersion && ((ExactVersion)version).ToVersion() == library.Version)))
                        return FilterEntryMatch.Show;
                }
            }

            #endregion
            #region Hide in all other cases

            // Hide if category was found, no matching filters were specified
            return FilterEntryMatch.Hide;

            #endregion
        }
        #endregion
    }
}
