/*
 * Runs the undoable user and group actions of the device user management page against a
 * DeviceUserManagement loaded from XML, and checks both the management data and the user and group
 * list models after Redo and Undo. An online device is created on a local gateway at the simulated
 * device's default address to back the user management. The gateway is registered under a fixed
 * name and removed in finally, even when an assertion fails. The user and group actions all
 * receive the same models and management object, so every action updates the data and the tree
 * nodes together.
 */
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.OnlineManager;
using Xunit;

namespace Tests.Part020
{
    /// <summary>The undoable actions of the device user management page, over the online manager's user management of a device.</summary>
    public class UserManagementActionsTests
    {
        private const string GATEWAY = "Tests020";

        [Fact]
        public void UsersAndGroupsAreChangedAndTheChangesUndone()
        {
            IOnlineManager3 onlineMgr = (IOnlineManager3)SystemInstances.OnlineMgr;
            IGatewayDriver driver = onlineMgr.GetGatewayDrivers().Single(d => d.DriverGuid == LocalGatewayDriver.DRIVER_GUID);
            IGateway gateway = onlineMgr.AddGateway(GATEWAY, driver.DriverGuid, driver.CreateParams());
            try
            {
                IOnlineDevice device = onlineMgr.CreateOnlineDevice(GATEWAY, driver.CreateDeviceAddress(SimulatedDevice.DEFAULT_ADDRESS));
                IDeviceUserManagement userMgmt = new DeviceUserManagement(device);
                XmlDocument doc = new XmlDocument();
                // The starting state has one user and one group, both named Administrator, with
                // the user as the group's only member.
                doc.LoadXml("<DeviceUserManagement><UserList Flags='4'><User Name='Administrator' Flags='1'/></UserList>"
                    + "<GroupList Flags='4'><Group Name='Administrator' Flags='32'><UserMember>Administrator</UserMember></Group></GroupList></DeviceUserManagement>");
                userMgmt.Load(doc.DocumentElement);
                UserListModel users = new UserListModel(null, userMgmt);
                GroupListModel groups = new GroupListModel(null, userMgmt);

                AddUserAction addUser = new AddUserAction(groups, users, userMgmt, "Op", "pw", null, DeviceUserManagementFlags.CanChangePassword);
                // Redo performs an action and Undo takes it back; the test calls them directly, in
                // this order, without an undo stack.
                addUser.Redo();
                AddGroupAction addGroup = new AddGroupAction(groups, users, null, userMgmt, "Operators", new[] { "Op" }, new string[0]);
                addGroup.Redo();
                Assert.Equal(new[] { "Administrator", "Op" }, userMgmt.UserList.Select(u => u.Name));
                Assert.Equal(2, users.Sentinel.ChildCount);
                Assert.Equal(new[] { "Op" }, userMgmt.GroupList["Operators"].UserMembers);
                GroupNode operators = (GroupNode)groups.Sentinel.GetChild(1);
                // The new group gets Writeable and DeleteAllowed, while the loaded Administrator
                // group, checked next, reports Fixed and Writeable.
                Assert.Equal(DeviceGroupFlags.Writeable | DeviceGroupFlags.DeleteAllowed, operators.Group.Flags);
                Assert.Equal(DeviceGroupFlags.Fixed | DeviceGroupFlags.Writeable, ((GroupNode)groups.Sentinel.GetChild(0)).Group.Flags);

                // Deleting a user takes it out of its groups; undo brings both back, redo deletes again.
                DeleteUserAction deleteUser = new DeleteUserAction(groups, users, userMgmt, "Op");
                // After the delete the Operators group has no members and the user list model is
                // down to one node; Undo restores the membership as well.
                deleteUser.Redo();
                Assert.Empty(userMgmt.GroupList["Operators"].UserMembers);
                Assert.Equal(1, users.Sentinel.ChildCount);
                deleteUser.Undo();
                Assert.Equal(new[] { "Op" }, userMgmt.GroupList["Operators"].UserMembers);
                deleteUser.Redo();
                Assert.Null(userMgmt.UserList.FirstOrDefault(u => u.Name == "Op"));

                // Renaming a group keeps it once, under the new name.
                new EditGroupAction(operators, groups, users, null, "Staff", new[] { "Administrator" }, new string[0]).Redo();
                // The GroupList indexer returns null for a name it doesn't hold, so the old name
                // is gone. The count of 2 (Administrator and Staff) shows that the group wasn't
                // duplicated.
                Assert.Null(userMgmt.GroupList["Operators"]);
                Assert.Equal(new[] { "Administrator" }, userMgmt.GroupList["Staff"].UserMembers);
                Assert.Equal(2, userMgmt.GroupList.Count);
            }
            finally
            {
                onlineMgr.RemoveGateway(gateway.GatewayGuid);
            }
        }
    }
}
