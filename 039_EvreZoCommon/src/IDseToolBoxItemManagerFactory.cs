using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
	/// <summary>
	/// The Drive Setup Editor ToolBoxItemManagerFactory.
    /// This object is a service which enables ElreVia to export its DseToolBoxItemManager. 
    /// Use this when wanting to programmatically create ToolBox Items for ElreVia,
    /// as part of the ElreVia View:
    /// 
    ///     Drive Setup
    /// 
    /// </summary>
    [ReleasedInterface]
    public interface IDseToolBoxItemManagerFactory
    {

        /// <summary>
        /// Gets the DSE tool box item manager that ElreVia uses across all its projects.
        /// </summary>
        /// <value>The DSE tool box item manager.</value>
        IDseToolBoxItemManager DseToolBoxItemManager { get; }

    }
}
