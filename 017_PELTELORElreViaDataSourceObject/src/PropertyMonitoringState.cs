using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DataSourceObject
{
	/// <summary>
	/// Specifies the monitoring state of a property in a proterty taker.
	/// </summary>
	[TypeGuid("{F8962D40-B17E-4bf0-9C26-BD310B2052E3}")]
	[StorageVersion("3.4.1.0")]
	public enum PropertyMonitoringState : int
	{
		/// <summary>There is no property node defined in the reflist. This node will only be used while browsing for monitorable properties in the property taker.</summary>
 		NoProperty = 0,
		/// <summary>The property is not monited.</summary>
		PropertyNotMonitored = 1,
		/// <summary>The property is monited by a call.</summary>
		PropertyMonitoredByCall = 2,
		/// <summary>The property is monited by a internal variable.</summary>
		PropertyMonitoredByVar = 3,
	}
}
