namespace PELTELOR.ElreVia.DataSourceObject
{
	using System;
	using System.Diagnostics.CodeAnalysis;

	using PELTELOR.ElreVia.Core;

	/// <summary>
	/// The bundle of a guid and a datasource item.
	/// </summary>
	internal sealed class DataSourceItemGuidBundle
	{
		private Guid _gd;
		private IDataSourceItem _applDataSourceItem;

		/// <summary>
		/// Initializes a new instance of the <see cref="DataSourceItemGuidBundle"/> class.
		/// </summary>
		/// <param name="gd">The guid.</param>
		/// <param name="applDataSourceItem">The applicatio data source item.</param>
		internal DataSourceItemGuidBundle(Guid gd, IDataSourceItem applDataSourceItem)
		{
			// Neither value is checked, so a null item or empty guid is stored as given.
			_gd = gd;
			_applDataSourceItem = applDataSourceItem;
		}

		/// <summary>
		/// Gets the Guid.
		/// </summary>
		internal Guid Guid
		{
			get { return _gd; }
		}
		
		/// <summary>
		/// Gets the application datasource item.
		/// </summary>
		internal IDataSourceItem ApplicationDataSourceItem
		{
			get { return _applDataSourceItem; }
		}
	}
}
