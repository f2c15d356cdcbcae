/*
 * Keeps a tree of device rights objects for one online device and moves it between the target, XML
 * and callers. Upload reads a flat list of objects from the target and links them into a tree by
 * ID and parent ID. Download flattens the tree breadth-first and sends every object in a single
 * service call. Load and Save convert the tree to and from nested Object elements. Upload and Load
 * replace _topLevelObjects, and Download and Save read it. DeviceRightsObject holds each node's
 * name, ID, links and per-group permissions, and XmlHelper turns flag enums into space-separated
 * names and back.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Online;
using System.Xml;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.OnlineManager
{
	internal class DeviceRightsManagement : IDeviceRightsManagement
	{
		#region Fields

		IOnlineDevice _onlineDevice = null;
		/// <summary>
		/// Roots of the rights tree. It starts empty rather than null so that Download and Save
		/// work before any Upload or Load.
		/// </summary>
		IDeviceRightsObject[] _topLevelObjects = new IDeviceRightsObject[0];

		#endregion

		#region Construction

		internal DeviceRightsManagement(IOnlineDevice onlineDevice)
		{
			if (onlineDevice == null)
				throw new ArgumentNullException("onlineDevice");
			this._onlineDevice = onlineDevice;
		}

		#endregion

		#region Implementatin of IDeviceRightsManagement

		public IDeviceRightsObject[] TopLevelObjects
		{
			get 
			{
				return this._topLevelObjects;
			}
		}

		/// <summary>
		/// Uploads from the target the deviceright objects.
		/// </summary>
		public void Upload()
		{
			// The tree is cleared first, so a throwing upload leaves an empty tree rather than the
			// previous one.
			this._topLevelObjects = new IDeviceRightsObject[0];
			
			bool bUploadSuccess = false;
			// The objects can arrive in any order, so they are first collected by ID, and children
			// are collected by parent ID. Both maps are joined once all replies have been read.
			LDictionary<uint, DeviceRightsObject> dict = new LDictionary<uint, DeviceRightsObject>();
			LDictionary<uint, LList<IDeviceRightsObject>> parentChildsDict = new LDictionary < uint, LList < IDeviceRightsObject >>();
			LList<IDeviceRightsObject> topLevelObjects = new LList<IDeviceRightsObject>();

			ITaggedServiceWriter serviceCreateUserMgmt = this._onlineDevice.CreateService(12L, 3);

			foreach (IServiceTagReader ser in this._onlineDevice.ExecuteService(serviceCreateUserMgmt))			// get reply form target
			{
				if (ser.TagId == ServiceTagsEncryption.ENCRYPTION_ERROR)
				{
					// The first ushort of an encryption error is read and discarded, so that the
					// second one, the error code, can be read.
					ser.ReadUShort();
					OnlineUtility.ThrowResultException((ERROR)ser.ReadUShort());
					return;
				}
				
				// Each reply with this tag is one rights object. Seeing at least one marks the
				// upload as successful.
				if (ser.TagId == 0x83)
				{
					bUploadSuccess = true;
					DeviceRightsObject droCurrent_HostObj = new DeviceRightsObject();

					foreach (IServiceTagReader serTag in ser)
					{
						if (serTag.TagId == 3)		// name
						{
							string stName = serTag.ReadString(Encoding.ASCII);
							droCurrent_HostObj.SetName(stName);

							continue;
						}

						if (serTag.TagId == 10)		// ID
						{
							uint nId = serTag.ReadUInt();
							// If two objects share an ID, the later one replaces the earlier one
							// in the map. Only the later one can then receive children in the
							// linking step.
							dict[nId] = droCurrent_HostObj;
							droCurrent_HostObj.ID = nId;
							continue;
						}

						if (serTag.TagId == 14)		// Available Permissions
						{
							droCurrent_HostObj.AvailablePermissions = (DevicePermissions) serTag.ReadUInt();
							continue;
						}

						if (serTag.TagId == 11)		// parent ID
						{
							uint nParentName = serTag.ReadUInt();

							// The value 0xffffffff marks a root. Any other parent ID files the
							// object under that ID, even if the parent has not arrived yet.
							if (nParentName == 0xffffffff)
							{
								topLevelObjects.Add(droCurrent_HostObj);
							}
							else
							{
								LList<IDeviceRightsObject> parentChilds;
								parentChildsDict.TryGetValue(nParentName, out parentChilds);
								if (parentChilds == null)
								{
									parentChilds = new LList<IDeviceRightsObject>();
									parentChildsDict[nParentName] = parentChilds;
								}
								parentChilds.Add(droCurrent_HostObj);
							}

							continue;
						}

						if (serTag.TagId == 0x82)		// Permissions
						{
							string stGroupName = null;
							uint nAllowed = 0;
							uint nDenied = 0;

							foreach (IServiceTagReader serPermTag in serTag)
							{
								if (serPermTag.TagId == 3)		// group name
								{
									stGroupName = serPermTag.ReadString(Encoding.ASCII);
									continue;
								}
								if (serPermTag.TagId == 8)		// allowed
								{
									nAllowed = serPermTag.ReadUInt();
									continue;
								}
								if (serPermTag.TagId == 9)		// denied
								{
									nDenied = serPermTag.ReadUInt();
									continue;
								}
							}

							// A permissions entry without a group name is dropped. A missing
							// allowed or denied tag counts as 0.
							if (stGroupName != null)
							{
								droCurrent_HostObj.SetPermissions(stGroupName, (DevicePermissions)nAllowed, (DevicePermissions)nDenied);
							}
						}
					}
				}
			}		// get from target enumeration

			// convert maps in deviceobjects...

			foreach (uint id in dict.Keys)
			{
				// An object whose parent ID never appears as an ID stays outside the tree, because
				// it is neither a root nor attached to any parent.
				DeviceRightsObject parentDrObj = dict[id];
				LList<IDeviceRightsObject> childObjects;
				parentChildsDict.TryGetValue(id, out childObjects);

				if (childObjects != null)
				{
					parentDrObj.SetChildObjects(childObjects.ToArray());
					foreach (DeviceRightsObject child in childObjects)
						child.SetParentObject(parentDrObj);
				}
			}

			this._topLevelObjects = topLevelObjects.ToArray();

			// The tree built so far is stored before this check. A reply without any object still
			// throws, and the tree is left empty.
			if (!bUploadSuccess)
			{
				throw new OnlineManagerException(Strings.RightsMgmtUploadFailed);
			}
		}

		/// <summary>
		/// Downloads the deviceright objects to target
		/// </summary>
		public void Download()
		{
			// Breadth-first order puts all roots first, then their children, and so on. For
			// example, roots A and B, where A has children A1 and A2, are sent as A, B, A1, A2.
			LQueue<IDeviceRightsObject> loadQueue = new LQueue<IDeviceRightsObject>();
			LList<IDeviceRightsObject> allObjects = new LList<IDeviceRightsObject>();
			foreach (IDeviceRightsObject parDrObj in this._topLevelObjects)
			{
				loadQueue.Enqueue(parDrObj);
			}
			while (loadQueue.Count > 0)
			{
				IDeviceRightsObject next = loadQueue.Dequeue();
				allObjects.Add(next);
				foreach (IDeviceRightsObject child in next.ChildObjects)
					loadQueue.Enqueue(child);
			}
			// The cast in the loop below assumes that every node is a DeviceRightsObject, which
			// holds for trees built by Upload and Load.
			ITaggedServiceWriter serviceCreateUserMgmt = this._onlineDevice.CreateService(12L, 4);
			
			// beginnt bei 0: drgr0, drgr0par, drgr0c0, drgr0c0par, drgr0c1, drgr0c1par, drgr1, drgr1par, drgr1c0, drgr1c0par,...
			foreach (DeviceRightsObject droCurrent_HostObj in allObjects)
			{
				IComplexNodeWriter drgr = serviceCreateUserMgmt.AddComplexTag(0x0083);

				IDataNodeWriter w0 = drgr.AddDataTag(3, ContentAlignment.Align42);
				w0.Write(droCurrent_HostObj.Name, Encoding.ASCII);
				// The name is padded with fill byte 0 to the alignment the tag was created with.
				w0.AlignWithFillByte(0);
				drgr.AddDataTag(10, ContentAlignment.Align40).Write(droCurrent_HostObj.ID);
				
				IDataNodeWriter w1 = drgr.AddDataTag(11, ContentAlignment.Align40);
				// Roots have no parent that is an IDeviceRightsObject2, so 0xffffffff is sent.
				// This is the same root marker that Upload reads.
				if (droCurrent_HostObj.ParentObject is IDeviceRightsObject2)
					w1.Write(((IDeviceRightsObject2)droCurrent_HostObj.ParentObject).ID);
				else
					w1.Write(0xffffffff);

				// Groups lists only the groups with allowed permissions. A group that lacks a
				// denied entry makes GetPermissions return zeros, so both values are sent as 0.
				foreach (string group in droCurrent_HostObj.Groups)
				{
					IComplexNodeWriter drpr = drgr.AddComplexTag(0x82);
					IDataNodeWriter w2 = drpr.AddDataTag(3, ContentAlignment.Align42);
					w2.Write(group, Encoding.ASCII);
					w2.AlignWithFillByte(0);
					DevicePermissions allowed,denied;
					droCurrent_HostObj.GetPermissions(group, out allowed, out denied);
					drpr.AddDataTag(8, ContentAlignment.Align40).Write((uint)allowed);
					drpr.AddDataTag(9, ContentAlignment.Align40).Write((uint)denied);
				}
			}
			IServiceReader replies = this._onlineDevice.ExecuteService(serviceCreateUserMgmt);
			foreach (IServiceTagReader serTag in replies)
			{
				if (serTag.TagId == (ushort)ServiceTags.ERROR)		//Fehler vom Gateway
				{
					OnlineUtility.ThrowResultException((ERROR)serTag.ReadUShort());
					return;
				}
				if (serTag.TagId == ServiceTagsEncryption.ENCRYPTION_ERROR)
				{
					// Here the first ushort is the encryption mask and the second is the error
					// code, the same layout Upload skips over.
					uint nEncryptionMask = serTag.ReadUShort();
					ERROR errorCode = (ERROR)serTag.ReadUShort();

					// This error gets its own message telling the user to upload first. Every
					// other code goes through the common result exception.
					if (errorCode == ERROR.CANNOT_UPDATE_WITH_ALL_RIGHTS_REMOVED)
						throw new OnlineManagerException(Strings.OnlineUserMgmt_UploadFirst);
					else
					OnlineUtility.ThrowResultException(errorCode);
					return;
				}
			}
		}

		#region XMLLoad/Store

		/// <summary>
		/// Expects the element whose children are the Object elements, which is the shape Save
		/// writes. IDs are numbered from 0 in depth-first preorder across all roots, so IDs from an
		/// earlier upload are not kept. For example, Object A containing A1, followed by Object B,
		/// gives A=0, A1=1 and B=2.
		/// </summary>
		public void Load(XmlElement element)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			LList<DeviceRightsObject> topLevelObjects = new LList<DeviceRightsObject>();
			uint nID = 0;
			foreach (XmlNode node in element.ChildNodes)
			{
				if(node is XmlElement && node.Name == "Object")
				{
					// Roots get a null parent. Download and Save treat that as a root.
					DeviceRightsObject droChild = new DeviceRightsObject(null,
						(XmlElement)node, 
						ref nID);
					topLevelObjects.Add(droChild);
				}
			}
			
			this._topLevelObjects = topLevelObjects.ToArray();				
		}

		/// <summary>
		/// Stores device right object in xml store
		/// </summary>
		/// <param name="writer">the xmlwriter to write to</param>
		/// <exception cref="ArgumentNullException">writer is null</exception>
		public void Save(System.Xml.XmlWriter writer)
		{
			if (writer == null)
				throw new ArgumentNullException("writer");
			// Only names, groups and nested objects are written. IDs and available permissions are
			// not stored and come back as renumbered IDs and default permissions after Load.
			writer.WriteStartElement("DeviceRightsManagement");

			foreach (DeviceRightsObject drTopLevelObject in this._topLevelObjects)
			{
				drTopLevelObject.Save(writer);
			}
			
			writer.WriteEndElement();
		}
		#endregion
		#endregion

		public IOnlineDevice OnlineDevice
		{
			get
			{
				return this._onlineDevice;
			}
		}
	}

	/// <summary>
	/// One node of the rights tree. Upload fills it through the setters, and the XML constructor
	/// builds it recursively. Parent and child links are set by whichever of the two builds the
	/// tree.
	/// </summary>
	internal class DeviceRightsObject : IDeviceRightsObject2
	{
		#region fields

		string _stName = null;
		IDeviceRightsObject _parentObject = null;
		uint _nID = 0;
		IDeviceRightsObject[] _childObjects = new IDeviceRightsObject[0];
		/// <summary>
		/// Allowed and denied permissions per group name. SetPermissions writes both maps, but XML
		/// can fill only one of them for a group.
		/// </summary>
		LDictionary<string, DevicePermissions> _explicitelyAllowedPermissions = new LDictionary<string, DevicePermissions>();
		LDictionary<string, DevicePermissions> _explicitelyDeniedPermissions = new LDictionary<string, DevicePermissions>();
		/// <summary>
		/// Default for objects built from XML. Upload overwrites it when the object has an
		/// available-permissions tag.
		/// </summary>
		DevicePermissions _availablePermissions = DevicePermissions.Write | DevicePermissions.Read | DevicePermissions.Execute;

		#endregion

		#region construction


		internal DeviceRightsObject()
		{
		}

		/// <summary>
		/// The ID is taken from the counter and the counter is increased before the children are
		/// read, which gives preorder numbering. A repeated Allowed or Denied entry for the same
		/// group keeps only the last one.
		/// </summary>
		internal DeviceRightsObject(DeviceRightsObject droParent, XmlElement element, ref uint nID)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			ID = nID;
			nID++;
			this._parentObject = droParent;
			this._stName= element.GetAttribute("Name");

			LList<DeviceRightsObject> childs = new LList<DeviceRightsObject>();
			foreach (XmlNode node in element.ChildNodes)
			{
				if (node is XmlElement && node.Name == "Allowed")
				{
					string stGroup = ((XmlElement)node).GetAttribute("Group");
					DevicePermissions permissinos = XmlHelper.ReadPermissionsAttribute((XmlElement)node);
					this._explicitelyAllowedPermissions[stGroup] = permissinos;
				}
				else if(node is XmlElement && node.Name == "Denied")
				{
					string stGroup = ((XmlElement)node).GetAttribute("Group");
					DevicePermissions permissinos = XmlHelper.ReadPermissionsAttribute((XmlElement)node);
					this._explicitelyDeniedPermissions[stGroup] = permissinos;
				}
				else if (node is XmlElement && node.Name == "Object")
				{
					DeviceRightsObject droChild = new DeviceRightsObject(this,
						(XmlElement)node, ref nID);
					childs.Add(droChild);
				}
			}

			this._childObjects = childs.ToArray();
		}

		#endregion

		#region internals
		internal void SetName(string stName)
		{
			if (stName == null)
				throw new ArgumentNullException("stName");
			this._stName = stName;
		}

		internal void SetParentObject(IDeviceRightsObject parentObject)
		{
			this._parentObject = parentObject;
		}

		internal void SetChildObjects(IDeviceRightsObject[] childObjects)
		{
			if (childObjects == null)
				throw new ArgumentNullException("childObjects");
			this._childObjects = childObjects;
		}
		#endregion

		#region Implementation of IDeviceRightsObject

		public string Name
		{
			get 
			{
				return this._stName;
			}
		}

		public IDeviceRightsObject ParentObject
		{
			get 
			{
				return this._parentObject;
			}
		}

		public IDeviceRightsObject[] ChildObjects
		{
			get 
			{
				return this._childObjects;
			}
		}

		/// <summary>
		/// Returns true only when the group has both an allowed and a denied entry. Otherwise it
		/// returns false and both values are 0.
		/// </summary>
		public bool GetPermissions(string stGroup, out DevicePermissions explicitelyAllowedPermissions, out DevicePermissions explicitelyDeniedPermissions)
		{
			if (stGroup == null)
				throw new ArgumentNullException("stGroup");

			if(this._explicitelyAllowedPermissions.ContainsKey(stGroup) && _explicitelyDeniedPermissions.ContainsKey(stGroup))
			{
				explicitelyAllowedPermissions = this._explicitelyAllowedPermissions[stGroup];
				explicitelyDeniedPermissions = this._explicitelyDeniedPermissions[stGroup];
				return true;
			}

			explicitelyAllowedPermissions = 0;
			explicitelyDeniedPermissions = 0;
			return false;
		}

		public void SetPermissions(string stGroup, DevicePermissions explicitelyAllowedPermissions, DevicePermissions explicitelyDeniedPermissions)
		{
			if (stGroup == null)
				throw new ArgumentNullException("stGroup");
			this._explicitelyAllowedPermissions[stGroup] = explicitelyAllowedPermissions;
			this._explicitelyDeniedPermissions[stGroup] = explicitelyDeniedPermissions;
		}

		/// <summary>
		/// Built from the allowed map only, so a group with only a Denied entry is not listed.
		/// </summary>
		public string[] Groups
		{
			get 
			{
				LList<string> groups = new LList<string>(this._explicitelyAllowedPermissions.Keys);
				return groups.ToArray();
			}
		}
		#endregion

		#region XML
		/// <summary>
		/// stores the device right object in the xmlwriter
		/// </summary>
		/// <param name="writer">the xmlwriter to write to</param>
		/// <exception cref="ArgumentNullException">writer == null</exception>
		internal void Save(System.Xml.XmlWriter writer)
		{
			if(writer == null)
				throw new ArgumentNullException("writer");
			writer.WriteStartElement("Object");
			writer.WriteAttributeString("Name", this._stName);

			foreach (KeyValuePair<string, DevicePermissions> permis in this._explicitelyAllowedPermissions)
			{
				writer.WriteStartElement("Allowed");
				writer.WriteAttributeString("Group", permis.Key);
				XmlHelper.WritePermissionsAttribute(permis.Value, writer);
				writer.WriteEndElement();
			}

			foreach (KeyValuePair<string, DevicePermissions> permis in this._explicitelyDeniedPermissions)
			{
				writer.WriteStartElement("Denied");
				writer.WriteAttributeString("Group", permis.Key);
				XmlHelper.WritePermissionsAttribute(permis.Value, writer);
				writer.WriteEndElement();
			}

			foreach (DeviceRightsObject child in this._childObjects)
			{
				child.Save(writer);
			}
			writer.WriteEndElement();
		}
		#endregion

		public DevicePermissions AvailablePermissions
		{
			get
			{
				return _availablePermissions;
			}
			set
			{
				_availablePermissions = value;
			}
		}

		public uint ID
		{
			get
			{
				return _nID;
			}
			set
			{
				_nID = value;
			}
		}
	}

	/// <summary>
	/// Converts flag enums to an attribute made of member names separated by spaces, and back
	/// again.
	/// </summary>
	internal static class XmlHelper
	{
		internal static void WriteFlagsAttribute(DeviceUserManagementFlags flags, XmlWriter writer)
		{
			if (writer == null)
				throw new ArgumentNullException("writer");
			LStringBuilder builder = new LStringBuilder();
			foreach (DeviceUserManagementFlags e in Enum.GetValues(typeof(DeviceUserManagementFlags)))
			{
				// Each member whose bits are all set in the value is written, followed by a space.
				// A member with the value 0 would therefore always be written.
				if ((flags & e) == e)
					builder.Append(Enum.GetName(typeof(DeviceUserManagementFlags), e) + " ");
			}
			writer.WriteAttributeString("Flags", builder.ToString());
		}

		internal static DeviceUserManagementFlags ReadFlagsAttribute(XmlElement element)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			DeviceUserManagementFlags flags = 0;

			// Names that do not parse as a member are skipped silently, so unknown flags are lost
			// rather than raising an error.
			foreach (string stFlag in element.GetAttribute("Flags").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				try
				{
					DeviceUserManagementFlags flag = (DeviceUserManagementFlags)Enum.Parse(typeof(DeviceUserManagementFlags), stFlag);
					flags |= flag;
				}
				catch
				{ }
			}
			return flags;
		}

		internal static void WritePermissionsAttribute(DevicePermissions permissions, XmlWriter writer)
		{
			if (writer == null)
				throw new ArgumentNullException("writer");
			LStringBuilder builder = new LStringBuilder();
			foreach (DevicePermissions e in Enum.GetValues(typeof(DevicePermissions)))
			{
				if ((permissions & e) == e)
					builder.Append(Enum.GetName(typeof(DevicePermissions), e) + " ");
			}
			writer.WriteAttributeString("Permissions", builder.ToString());

		}

		internal static DevicePermissions ReadPermissionsAttribute(XmlElement element)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			DevicePermissions permissions = 0;

			// Empty pieces from repeated or trailing spaces are skipped by the whitespace check.
			// For example, "Read Write " gives Read | Write.
			foreach (string stPermission in element.GetAttribute("Permissions").Split(new char[] { ' ' }))
			{
				try
				{
					if (!String.IsNullOrWhiteSpace(stPermission))
					{
						DevicePermissions permission = (DevicePermissions)Enum.Parse(typeof(DevicePermissions), stPermission);
						permissions |= permission;
					}
				}
				catch
				{ }
			}

			return permissions;
		}
	}
}
