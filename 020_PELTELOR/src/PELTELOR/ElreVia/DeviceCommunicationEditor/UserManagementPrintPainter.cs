using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Printing;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>The print painter of the user management page: the device's user management it prints.</summary>
	internal class UserManagementPrintPainter : IPrintPainter
	{
		private readonly IDeviceUserManagement _userMgmt;

		public UserManagementPrintPainter(IDeviceUserManagement userMgmt)
		{
			_userMgmt = userMgmt;
		}
	}
}
