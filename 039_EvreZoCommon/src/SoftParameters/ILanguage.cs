using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.SoftParameters
{
    /// <summary>
    /// Id is the key; Index sets the sort order shown.
    /// </summary>
    [ReleasedInterface]
    public interface ILanguage
    {
        int Id { get; set; }        // PRIMARY KEY (IndexNumber)
        int Index { get; set; }     // INDEX (FriendlyCustomSortOrder)
        string Name { get; set; }   // FriendlyName - language string identifier
        bool AllowEdit { get; set; }
    }
}
