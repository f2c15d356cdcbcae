using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.SoftParameters
{
    /// <summary>
    /// Application preset. Id is no longer unique; identify a macro by Name and Index together.
    /// </summary>
    [ReleasedInterface]
    public interface IMacro
    {
        int Id { get; set; }        // PRIMARY KEY (IndexNumber)   !!! DEPRECATED !!!  ID is no longer unique for a macro - as of version 3.10.22 - now unique by Name+Index
        int Index { get; set; }     // INDEX (FriendlyCustomSortOrder)
        string Name { get; set; }   // FriendlyName - string identifier
    }
}
