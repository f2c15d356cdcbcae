namespace PELTELOR.ElreVia.DataSourceObject
{
	using System;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;

	#region ApplicationDataSourceItem
	/// <summary>
	/// An item in the symbol source tree displayed by the data source editor.
	/// This item is used for application nodes.
	/// </summary>
	[TypeGuid("{474A52E6-4F25-4cc9-91C3-048711F4BCEE}")]
	[StorageVersion("3.3.0.0")]
	[System.Diagnostics.DebuggerDisplay("ApplicationDataSourceItem: {Name}")]
	public class ApplicationDataSourceItem : DataSourceItemBase
	{		
		#region Constructors/Destructors.
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="ApplicationDataSourceItem"/>
		/// class.
		/// </summary>
		/// <remarks>This constructor is necessary for deserialization. The
		/// only reason why this constructor exists is to set field values
		/// requiring non-null values.</remarks>
		public ApplicationDataSourceItem()
		{
			// Icon set here because the deserialization constructor produces items whose icon is
			// otherwise not rebuilt.
			_icon = ApplicationProviderSourceNode.APPLICATION_SOURCE_ICON;
		}
		

		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="ApplicationDataSourceItem"/>
		/// class.
		/// </summary>
		/// <param name="stName">A name.</param>
		/// <param name="stQualifiedName">A qualified name.</param>
		/// <param name="objectGuid">The guid of the DataSourceItem.</param>
		public ApplicationDataSourceItem(string stName, string stQualifiedName, Guid objectGuid)
			: base(stName, stQualifiedName, objectGuid)
		{
			// Needs an open primary project; without one this constructor throws.
			int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			_icon = Common.GetIcon(iProjectHandle, objectGuid);
			if (_icon == null)
			{
				_icon = ApplicationProviderSourceNode.APPLICATION_SOURCE_ICON;
			}
		}
		#endregion

		#region Methods for IDataSourceItem.

		/// <summary>
		/// Duplicates the ApplicationDataSourceItem.
		/// </summary>
		/// <returns>The duplicate of the ApplicationDataSourceItem.</returns>
		public override IDataSourceItem Duplicate()
		{
			ApplicationDataSourceItem duplicate = new ApplicationDataSourceItem();
			DuplicateBase(duplicate);
			return duplicate;
		}


		/// <summary>
		/// Gets Html documentation.
		/// </summary>
		/// <returns>Always null.</returns>
		public override string HtmlDocumentation
		{
			get
			{
				return null;
			}
		}
		#endregion

		#region Type Methods.
		/// <summary>
		/// Gets the type of the DataSourceItem.
		/// </summary>
		/// <returns>Always null.</returns>
		public override string Type
		{
			get { return null; }
		}
		#endregion
	}
	#endregion
}
