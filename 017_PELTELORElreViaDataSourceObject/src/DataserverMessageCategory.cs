using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DataSourceObject
{
	/// <summary>
	/// Message category for dataserver
	/// </summary>
	[TypeGuid("{D7C0F9F1-1AA7-446B-BC0E-A47CE0A3D94C}")]
	public class DataserverMessageCategory : IMessageCategory
	{
		/// <summary>
		/// Gets the text by which this message category is identified to the user.
		/// </summary>
		public string Text
		{
			// The text comes from localized resources, so it follows the UI language.
			get { return Strings.DataServer_Name; }
		}

		/// <summary>
		/// Gets an icon by which this message category is identified to the user.
		/// </summary>
		public Icon Icon
		{
			get
			{
				// The icon is looked up on every access and is not cached here.
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DataSourceObject.Resources.DataServerSmall.ico");
			}
		}

		/// <summary>
		/// Instance of dataserver messagecategory
		/// </summary>
		public static readonly IMessageCategory Singleton = new DataserverMessageCategory();
	}
}
