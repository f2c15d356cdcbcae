using PELTELOR.ElreVia.Core.Reporting;

namespace PELTELOR.ElreVia.DataSourceObject
{
	/// <summary>
	/// Interface to enable the compiler to get the newest DataSource item Informations
	/// involves in Code Generation.
	/// </summary>
	/// <seealso cref="IVisualCallTreeNode"/>
	internal interface ICompilerelevantUpdateable
	{
		/// <summary>
		/// Replaces the cached item data with that of the given item before code is generated.
		/// </summary>
		void Update(IDataSourceItem itemWithNewData);
	}
}
