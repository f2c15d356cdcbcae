/*
 * Uploads the device's user management as an undoable action. Change triggers the upload and
 * replaces the given lists with what the management now saves.
 */
using System;
using System.Windows.Forms;
using System.Xml;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>Reads the user management from the device; undo brings back the lists held before.</summary>
	internal class UploadAction : UserManagementAction
	{
		public UploadAction(GroupListModel groupListModel, UserListModel userListModel, UserControl rightsMgmtPage, IDeviceUserManagement userMgmt)
			: base(groupListModel, userListModel, userMgmt)
		{
		}

		protected override void Change(XmlElement lists)
		{
			_userMgmt.Upload();
			// RemoveAll also drops the element's attributes, so only the imported children remain.
			lists.RemoveAll();
			// ImportNode copies each node into the target document, because nodes from another
			// document cannot be appended directly.
			foreach (XmlNode node in Lists(_userMgmt).ChildNodes)
				lists.AppendChild(lists.OwnerDocument.ImportNode(node, true));
		}

		internal static XmlElement Lists(IDeviceUserManagement userMgmt)
		{
			System.IO.StringWriter text = new System.IO.StringWriter();
			using (XmlWriter writer = XmlWriter.Create(text))
			{
				userMgmt.Save(writer);
			}
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(text.ToString());
			return doc.DocumentElement;
		}
	}
}
