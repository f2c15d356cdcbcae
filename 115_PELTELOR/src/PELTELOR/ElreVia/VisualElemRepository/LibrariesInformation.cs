// The libraries of a visualization profile.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    [TypeGuid("{174062df-e295-4a5a-8478-5ac6ed954844}")]
    public class LibrariesInformation : GenericObject2
    {
        [DefaultSerialization("Libraries"), DefaultDuplication(DuplicationMethod.Deep)]
        private List<SingleLibraryInformation> _libraries = new List<SingleLibraryInformation>();

        /// <summary>
        /// Hands out the list itself, so changes made through this collection change the object.
        /// </summary>
        public ICollection<SingleLibraryInformation> _Libraries
        {
            get { return _libraries; }
        }

        public void Add(SingleLibraryInformation lib)
        {
            _libraries.Add(lib);
        }

        /// <summary>The same libraries (display names, ignoring case) with the same use, in any order.</summary>
        public bool IsEqual(LibrariesInformation libraries)
        {
            // The count check comes first, so lists of different length are unequal without
            // comparing entries; a null argument is never equal.
            if (libraries == null || libraries._libraries.Count != _libraries.Count)
                return false;
            foreach (SingleLibraryInformation lib in _libraries)
            {
                // Each library here needs one in the other list with the same UsageType and a
                // display name equal when case is ignored, so "LibA" matches "liba".
                if (!libraries._libraries.Exists(other => other.UsageType == lib.UsageType
                    && string.Equals(other.DisplayName, lib.DisplayName, StringComparison.OrdinalIgnoreCase)))
                    return false;
            }
            return true;
        }
    }
}
