using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Finds the communication page that is the active page of the editor in front (null when
	/// there is none, or another page is active).
	/// </summary>
	internal static class CommPageHelper
	{
		internal static IEditorPage GetActivePage()
		{
			if (APEnvironment.Engine.Frame == null)
				return null;
			IEditorView view = APEnvironment.Engine.Frame.EditorViewInFront;
			IEditorFrameBase frame = view == null ? null : view.Editor as IEditorFrameBase;
			return frame == null ? null : frame.GetActiveEditorPage();
		}

		public static CommunicationPage GetComPage()
		{
			return GetActivePage() as CommunicationPage;
		}

		public static SimpleComPage GetSimpleComPage()
		{
			return GetActivePage() as SimpleComPage;
		}
	}
}
