/*
 * Declares one text search that takes the search string, a caller-supplied result list and an
 * exact-match flag that defaults to false.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
namespace EvreZo.Common
{
    /// <summary>
    /// The object search interface
    /// </summary>
    [ReleasedInterface]
    public interface IObjectSearch
    {
        int Find(string stFindWhat, List<string> searchResults, bool exactMatch = false);
    }
}
