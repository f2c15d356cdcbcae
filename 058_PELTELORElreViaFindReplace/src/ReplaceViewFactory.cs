/*
 * Registers the replace panel as a view type. It uses the same caption, description and icon
 * resources that ReplaceView shows, and each Create returns a new ReplaceView.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.FindReplace
{
	[TypeGuid("{9E41C6F2-3B8D-4A57-B0E2-6F19A8C4D725}")]
	public class ReplaceViewFactory : IViewFactory
	{
		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ReplaceView_Caption"); }
		}

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ReplaceView_Description"); }
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.FindReplace.Resources.ReplaceSmall.ico"); }
		}

		public Icon LargeIcon
		{
			// The small icon also serves as the large one.
			get { return SmallIcon; }
		}

		public IView Create()
		{
			return new ReplaceView();
		}

		public static Guid TypeGuid
		{
			// Reads this class's TypeGuid attribute by reflection on every access; [0] throws if
			// the attribute is removed.
			get { return ((TypeGuidAttribute)typeof(ReplaceViewFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
		}
	}
}
