using System;
using System.Windows.Forms;
using System.Xml;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>Loads the user management from a file saved by the page; undo brings back the lists held before.</summary>
	internal class LoadFromDiscAction : UserManagementAction
	{
		private readonly string _fileName;

		public LoadFromDiscAction(GroupListModel groupListModel, UserListModel userListModel, UserControl rightsMgmtPage, IDeviceUserManagement userMgmt, string fileName)
			: base(groupListModel, userListModel, userMgmt)
		{
			_fileName = fileName;
		}

		protected override void Change(XmlElement lists)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(_fileName);
			lists.RemoveAll();
			foreach (XmlNode node in doc.DocumentElement.ChildNodes)
				lists.AppendChild(lists.OwnerDocument.ImportNode(node, true));
		}
	}
}
