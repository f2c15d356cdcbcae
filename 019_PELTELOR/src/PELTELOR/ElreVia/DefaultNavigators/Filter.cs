namespace PELTELOR.ElreVia.DefaultNavigators
{
	/// <summary>
	/// What a navigator of this plug-in shows; handed to the navigator control as its callback data.
	/// </summary>
	public enum Filter
	{
		Undefined,
		All,
		Everything,
		Devices,
		TechnicalDevice,
		POUs,
		HMIVisualizations,
		HMIDatasources,
		HMIFeatures,
		HMIProgramming
	}
}
