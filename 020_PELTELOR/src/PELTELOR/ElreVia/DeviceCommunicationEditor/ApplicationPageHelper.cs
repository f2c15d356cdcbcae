namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>Finds the applications page that is the active page of the editor in front.</summary>
	internal static class ApplicationPageHelper
	{
		public static ApplicationsPage GetAppPage()
		{
			return CommPageHelper.GetActivePage() as ApplicationsPage;
		}
	}
}
