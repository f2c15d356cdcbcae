/*
 * Looks up a namespace string by application GUID and project identifier.
 */
using System;

namespace PELTELOR.ElreVia.VisualElem
{
    internal interface INamespacesCache
    {
        string GetNamespace(Guid gdApplication, string stProjectId);
    }
}
