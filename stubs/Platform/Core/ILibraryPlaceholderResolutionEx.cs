// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryPlaceholderResolutionEx
    {
        string ResolvePlaceholder(Guid applicationObjectGuid, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace);
    }
}
