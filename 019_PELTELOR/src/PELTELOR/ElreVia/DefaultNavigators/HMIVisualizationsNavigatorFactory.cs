/*
 * Declares four HMI navigators that differ only in resources, persistence GUID and filter. All of
 * them share the same docking value and use the structured-view GUID that DeviceNavigatorFactory
 * also uses. AbstractHMINavigatorFactory may later switch that structured view depending on
 * HMICommon.POUsActive.
 */
namespace PELTELOR.ElreVia.DefaultNavigators
{
	using System;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.DataSourcesObject;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.NavigatorControl;
	using PELTELOR.ElreVia.SourceControl;
		
	/// <summary>
	/// Shows HMI visualizations; the TypeGuid matches the persistence GUID, so layouts stored for
	/// this view belong to this factory.
	/// </summary>
	[TypeGuid("{163DE20D-EA47-47BD-A24F-F1F15B7C78B9}")]
	public class HMIVisualizationsNavigatorFactory : AbstractHMINavigatorFactory
	{
		public HMIVisualizationsNavigatorFactory()
			: base(
			"HMIVisualizations_Name", "HMIVisualizations_Description", "PELTELOR.ElreVia.DefaultNavigators.Resources.ELREVIAHMISmall.ico",
			"PELTELOR.ElreVia.DefaultNavigators.Resources.ELREVIAHMILarge.ico", (DockingPosition)66,
			new Guid("{163DE20D-EA47-47BD-A24F-F1F15B7C78B9}"), false, Filter.HMIVisualizations, new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}"))
		{
		}
	}

	/// <summary>
	/// Shows HMI data sources and reuses the device icons.
	/// </summary>
	[TypeGuid("{9F1BFF80-59CD-47DC-B4D0-C8C4F386CF1F}")]
	public class HMIDatasourcesNavigatorFactory : AbstractHMINavigatorFactory
	{
		public HMIDatasourcesNavigatorFactory()
			: base(
			"HMIDatasources_Name", "HMIDatasources_Description", "PELTELOR.ElreVia.DefaultNavigators.Resources.DevicesSmall.ico",
			"PELTELOR.ElreVia.DefaultNavigators.Resources.DevicesLarge.ico", (DockingPosition)66,
			new Guid("{9F1BFF80-59CD-47DC-B4D0-C8C4F386CF1F}"), false, Filter.HMIDatasources, new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}"))
		{
		}
	}

	/// <summary>
	/// Shows HMI features, with the same icons as the visualizations navigator.
	/// </summary>
	[TypeGuid("{19F2A202-F945-4F96-A8E0-2DD63C6F97EE}")]
	public class HMIFeaturesNavigatorFactory : AbstractHMINavigatorFactory
	{
		public HMIFeaturesNavigatorFactory()
			: base(
			"HMIFeatures_Name", "HMIFeatures_Description", "PELTELOR.ElreVia.DefaultNavigators.Resources.ELREVIAHMISmall.ico",
			"PELTELOR.ElreVia.DefaultNavigators.Resources.ELREVIAHMILarge.ico", (DockingPosition)66,
			new Guid("{19F2A202-F945-4F96-A8E0-2DD63C6F97EE}"), false, Filter.HMIFeatures, new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}"))
		{
		}
	}

	/// <summary>
	/// Shows HMI programming objects, with the application icons.
	/// </summary>
	[TypeGuid("{348B44DE-D995-4E78-83E0-1ADF258144A2}")]
	public class HMIProgrammingNavigatorFactory : AbstractHMINavigatorFactory
	{
		public HMIProgrammingNavigatorFactory()
			: base(
			"HMIProgramming_Name", "HMIProgramming_Description", "PELTELOR.ElreVia.DefaultNavigators.Resources.ApplicationSmall.ico",
			"PELTELOR.ElreVia.DefaultNavigators.Resources.ApplicationLarge.ico", (DockingPosition)66,
			new Guid("{348B44DE-D995-4E78-83E0-1ADF258144A2}"), false, Filter.HMIProgramming, new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}"))
		{
		}
	}
}
