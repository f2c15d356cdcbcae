// Stand-in for the platform's namespace builder: the IEC namespace of a library that the
// application below a parent object references. The library manager is not here: a library id
// "Name, Version (Company)" gives the namespace { Name }.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public class NamespaceBuilder : INamespaceBuilder
    {
        public NamespaceBuilder(int projectHandle, Guid parentObjectGuid)
        {
        }

        /// <summary>The library's name: the part of the id before the first comma, trimmed.</summary>
        internal static string[] LibraryNamespace(string stLibId)
        {
            if (string.IsNullOrEmpty(stLibId))
                return null;
            return new[] { stLibId.Split(',')[0].Trim() };
        }

        public List<string[]> GetAllNameSpacesShortestFirst(string stLibId)
        {
            string[] ns = LibraryNamespace(stLibId);
            return ns == null ? null : new List<string[]> { ns };
        }

        public string[] GetNamespaceFromLibraryIdAsArray(string stLibId, bool bCheckVersion)
        {
            return LibraryNamespace(stLibId);
        }
    }
}
