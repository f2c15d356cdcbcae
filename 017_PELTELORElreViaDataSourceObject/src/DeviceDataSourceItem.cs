namespace PELTELOR.ElreVia.DataSourceObject
{
	using System;
    using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;

	#region DeviceDataSourceItem
	/// <summary>
	/// An item in the symbol source tree displayed by the data source editor.
	/// This item is used for device nodes.
	/// </summary>
	[TypeGuid("{F1049A14-DFBD-441f-A71F-0F196D569996}")]
	[StorageVersion("3.3.0.0")]
	[System.Diagnostics.DebuggerDisplay("DeviceDataSourceItem: {Name}")]
	public class DeviceDataSourceItem : DataSourceItemBase
	{		
		#region Constructors/Destructors.
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="DeviceDataSourceItem"/>
		/// class.
		/// </summary>
		/// <remarks>This constructor is necessary for deserialization. The
		/// only reason why this constructor exists is to set field values
		/// requiring non-null values.</remarks>
		public DeviceDataSourceItem()
		{
			// Icon set here because the deserialization constructor produces items whose icon is
			// otherwise not rebuilt.
			_icon = DeviceProviderSourceNode.DEVICE_SOURCE_ICON;
		}
		

		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceDataSourceItem"/>
		/// class.
		/// </summary>
		/// <param name="stName">A name.</param>
		/// <param name="stQualifiedName">A qualified name.</param>
		/// <param name="objectGuid">The guid of the DataSourceItem.</param>
		public DeviceDataSourceItem(string stName, string stQualifiedName, Guid objectGuid)
			: base(stName, stQualifiedName, objectGuid)
		{
			// Needs an open primary project; without one this constructor throws.
			int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			_icon = Common.GetIcon(iProjectHandle, objectGuid);
			if (_icon == null)
			{
				_icon = DeviceProviderSourceNode.DEVICE_SOURCE_ICON;
			}
		}
		#endregion

		#region Methods for IDataSourceItem.
		/// <summary>
		/// Duplicates the DeviceDataSourceItem.
		/// </summary>
		/// <returns>The duplicate of the DeviceDataSourceItem.</returns>
		public override IDataSourceItem Duplicate()
		{
			DeviceDataSourceItem duplicate = new DeviceDataSourceItem();
			DuplicateBase(duplicate);

			return duplicate;
		}


		/// <summary>
		/// Gets a string containing Html documentation for this 
		/// <see cref="DataSourceItemBase"/>.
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
