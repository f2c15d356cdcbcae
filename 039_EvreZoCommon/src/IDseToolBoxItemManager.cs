using System.Collections.Generic;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
	/// <summary>
	/// The DseToolBoxItemManager.
    /// Use this when wanting to programmatically create ToolBox Items for ElreVia,
    /// as part of the ElreVia View:
    /// 
    ///     Drive Setup
    /// 
    /// </summary>
    [ReleasedInterface]
    public interface IDseToolBoxItemManager
    {

        /// <summary>
        /// Returns the full list of DSEToolBoxItems.
        /// </summary>
        /// <value>The DSE tool box items.</value>
        List<IDseToolBoxItem> DseToolBoxItems { get; }

        /// <summary>
        /// Returns just the top level DSE ToolBox Items.
        /// These are folders within the ToolBox.
        /// </summary> 
        /// <value>The top level DSE tool box items.</value>
        List<IDseToolBoxItem> TopLevelDseToolBoxItems{ get; }
    }
}
