using System;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.SFCEditor
{
	/// <summary>
	/// What the commands of the SFC editor share.
	/// </summary>
	internal static class Common
	{
		/// <summary>The duplication mode property of action objects (as the dependency bag names it).</summary>
		public static readonly Guid GUID_ACTION_DUPLICATION_MODE_PROPERTY = new Guid("{6A58C9AE-B0E2-4127-8158-14155DCD4996}");

		/// <summary>The duplication mode property of transition objects (as the dependency bag names it).</summary>
		public static readonly Guid GUID_TRANSITION_DUPLICATION_MODE_PROPERTY = new Guid("{B692D244-1E38-4327-8158-14155DCD4996}");

		/// <summary>The SFC editor of the editor in front of the frame; null when there is none.</summary>
		public static SFCEditor FocusedSFCEditor
		{
			get
			{
				if (APEnvironment.Engine.Frame == null)
					return null;
				POUEditor.IPOUEditor editor = APEnvironment.Engine.Frame.EditorViewInFront as POUEditor.IPOUEditor;
				return editor == null ? null : editor.ImplementationEditorView as SFCEditor;
			}
		}
	}
}
