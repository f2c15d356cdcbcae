/*
 * Loads the editor's icons from resources embedded in this assembly, through the engine's resource
 * manager. Each icon is loaded once, when the class is first used, and kept in a static read-only
 * field.
 */
using System.Drawing;

using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Collections of icons
	/// </summary>
	internal static class Icons
	{
		/// <summary>
		/// typeof(Icons) selects the assembly that holds the resource, and the string is its full
		/// manifest resource name.
		/// </summary>
		internal static readonly Icon VisuIconSmall			= SystemInstances.Engine.ResourceManager.GetIcon (
			typeof (Icons), "PELTELOR.ElreVia.VisualEditor.Resources.VisualEditorSmall.ico");

		internal static readonly Icon VarIconSmall			= SystemInstances.Engine.ResourceManager.GetIcon (
			typeof (Icons), "PELTELOR.ElreVia.VisualEditor.Resources.VarSmall.ico");

		internal static readonly Icon FrameIconSmall		= SystemInstances.Engine.ResourceManager.GetIcon (
			typeof (Icons), "PELTELOR.ElreVia.VisualEditor.Resources.FrameSmall.ico");

		internal static readonly Icon Zoom					= SystemInstances.Engine.ResourceManager.GetIcon (
			typeof (Icons), "PELTELOR.ElreVia.VisualEditor.Resources.Zoom.ico");

		internal static readonly Icon Hotkey				= SystemInstances.Engine.ResourceManager.GetIcon (
			typeof (Icons), "PELTELOR.ElreVia.VisualEditor.Resources.Hotkey.ico");

		internal static readonly Icon BackgroundIconSmall   = SystemInstances.Engine.ResourceManager.GetIcon (
			typeof (Icons), "PELTELOR.ElreVia.VisualEditor.Resources.BackgroundSelection.ico");
			
		/// <summary>
		/// Built from the handle of VisuIconSmall, so it must stay declared after that field.
		/// Static initializers run in text order, and an earlier position would read a null icon.
		/// </summary>
		internal static readonly Image VisuIconSmallAsImage	= Bitmap.FromHicon (VisuIconSmall.Handle);		
	}
}
