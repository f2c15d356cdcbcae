/*
 * Converts the icons for the update frame parameter tree nodes into images, once, when the class
 * is first used. The visualization image is shared with Icons. The others are built here from icon
 * handles, with each resource looked up in the assembly of UpdateFrameParametersVariableNode.
 */
using System.Drawing;

using PELTELOR.ElreVia.Core;
using Icons = PELTELOR.ElreVia.VisualEditor.Icons;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Contains the images for the tree nodes
	/// </summary>
	public static class UpdateFrameImages
	{
		/// <summary>
		/// Reuses the image Icons already built, so that icon is converted only once.
		/// </summary>
		public static readonly Image VisuImage = Icons.VisuIconSmallAsImage;
		
		/// <summary>
		/// Bitmap.FromHicon creates a bitmap from the handle of the loaded icon.
		/// </summary>
		public static readonly Image VarinputImage
			= Bitmap.FromHicon (SystemInstances.Engine.ResourceManager.GetIcon (
				typeof (UpdateFrameParametersVariableNode), "PELTELOR.ElreVia.VisualEditor.Resources.VarInputSmall.ico").Handle);
		
		public static readonly Image VarinoutImage
			= Bitmap.FromHicon (SystemInstances.Engine.ResourceManager.GetIcon (
			typeof (UpdateFrameParametersVariableNode), "PELTELOR.ElreVia.VisualEditor.Resources.VarInOutSmall.ico").Handle);

		public static readonly Image FrameImage
			= Bitmap.FromHicon (SystemInstances.Engine.ResourceManager.GetIcon (
			typeof (UpdateFrameParametersVariableNode), "PELTELOR.ElreVia.VisualEditor.Resources.FrameSmall.ico").Handle);		

		/// <summary>
		/// The old and new parameter images mark the two variable roots that each visualization
		/// instance can show.
		/// </summary>
		public static readonly Image ParametersOld	= Bitmap.FromHicon (SystemInstances.Engine.ResourceManager.GetIcon (
			typeof(UpdateFrameParametersVariableNode), "PELTELOR.ElreVia.VisualEditor.Resources.ParametersOldSmall.ico").Handle);

		public static readonly Image ParametersNew			= Bitmap.FromHicon (SystemInstances.Engine.ResourceManager.GetIcon (
			typeof(UpdateFrameParametersVariableNode), "PELTELOR.ElreVia.VisualEditor.Resources.ParametersNewSmall.ico").Handle); 
	} 
}
