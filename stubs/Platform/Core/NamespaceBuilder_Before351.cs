// Stand-in for the platform's namespace builder of compilers before 3.5.1: as NamespaceBuilder,
// found by the parent object alone.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public class NamespaceBuilder_Before351 : INamespaceBuilder
    {
        public NamespaceBuilder_Before351(Guid parentObjectGuid)
        {
        }

        public List<string[]> GetAllNameSpacesShortestFirst(string stLibId)
        {
            string[] ns = NamespaceBuilder.LibraryNamespace(stLibId);
            return ns == null ? null : new List<string[]> { ns };
        }

        public string[] GetNamespaceFromLibraryIdAsArray(string stLibId, bool bCheckVersion)
        {
            return NamespaceBuilder.LibraryNamespace(stLibId);
        }
    }
}
