/*
 * Describes one node of the POU tree. Items holds its children, while PouParentItem and
 * TreeParentItem are two separate, separately settable upward links.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace EvreZo.Common.PouTreeBrowser
{
    [ReleasedInterface]
    public interface IPouTreeItem
    {
        List<IPouTreeItem> Items { get; }
        string ImplementationType { get; set; }
        string InstanceName { get; set; }
        /// <summary>
        /// Unlike InstanceName, this has no setter, so callers cannot assign the namespaced form
        /// directly.
        /// </summary>
        string InstanceNameWithNameSpace { get; }
        string InstanceType { get; set; }
        string Comment { get; set; }
        IPouTreeItem PouParentItem { get; set; }
        IPouTreeItem TreeParentItem { get; set; }
        string KindOfCall { get; set; }
        string POUType { get; set; }
        bool IsExpanded { get; set; }
        bool HideColonSeparator { get; set; }
        bool ShowTreeItem { get; set; }
    }
}
