/*
 * Registers the find panel as a view type. It provides a localized name and description and one
 * icon for both sizes, and each Create returns a new FindView.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.FindReplace
{
	[TypeGuid("{5B8B2E0A-7D3C-4F1E-9A64-2C71D0E4B913}")]
	public class FindViewFactory : IViewFactory
	{
		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FindView_Caption"); }
		}

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FindView_Description"); }
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.FindReplace.Resources.FindSmall.ico"); }
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public IView Create()
		{
			return new FindView();
		}

		/// <summary>
		/// Reads this class's TypeGuid attribute by reflection on each access; indexing [0] needs
		/// the attribute above to stay in place.
		/// </summary>
		public static Guid TypeGuid
		{
			get { return ((TypeGuidAttribute)typeof(FindViewFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
		}
	}
}
