namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Indicates that an object has ItemType - see ISvnItemStatusInfo.ItemType
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute()]
	public interface IHasItemType
	{
		/// <summary>
		/// see ISvnItemStatusInfo.ItemType
		/// </summary>
		SvnItemType ItemType
		{
			get;
		}
	}
}
