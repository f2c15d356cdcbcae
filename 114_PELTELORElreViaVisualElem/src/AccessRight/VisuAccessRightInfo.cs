/*
 * Holds one group's access right as a persistable object: a group name, a numeric id and a
 * VisuAccessRightType value, each stored under its own serialization key and duplicated by link
 * reference. A new instance has an empty name, id -1 and Unlocked. The three-argument constructor
 * sets all three and accepts a null name, which the GroupName setter would ignore.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem.AccessRight
{
	[TypeGuid("{DDA8FB5A-E974-4696-9C31-85AED5B08E18}")]
	[StorageVersion("3.5.2.0")]
	public class VisuAccessRightInfo : GenericObject2, IVisuAccessRightInfo
	{
		[DefaultSerialization("GroupName")]
		[DefaultDuplication(DuplicationMethod.LinkReference)]
		[StorageVersion("3.5.2.0")]
		private string _groupName = string.Empty;

		[DefaultSerialization("GroupId")]
		[DefaultDuplication(DuplicationMethod.LinkReference)]
		[StorageVersion("3.5.2.0")]
		private int _groupId = -1;

		[DefaultSerialization("AccessRight")]
		[DefaultDuplication(DuplicationMethod.LinkReference)]
		[StorageVersion("3.5.2.0")]
		private VisuAccessRightType _accessRight = VisuAccessRightType.Unlocked;

		public VisuAccessRightInfo()
		{
		}

		public VisuAccessRightInfo(string stGroupName, int iId, VisuAccessRightType eAccessRight)
		{
			_groupName = stGroupName;
			_groupId = iId;
			_accessRight = eAccessRight;
		}
		public string GroupName
		{
			get
			{
				return _groupName;
			}
			set
			{
				// Null is ignored and the previous name kept, so a name set through this property
				// is never null.
				if (value != null)
					_groupName = value;
			}
		}

		public int GroupId
		{
			get
			{
				return _groupId;
			}
			set
			{
				_groupId = value;
			}
		}

		public VisuAccessRightType AccessRight
		{
			get
			{
				return _accessRight;
			}
			set
			{
				_accessRight = value;
			}
		}

		public override string ToString()
		{
			string result = string.Empty;
			// An empty name is shown as the default entry; otherwise the enum member name is
			// appended, for example "Admins rights are set: Unlocked".
			if(_groupName == string.Empty)
				result = "Defaultsettings";
			else
			{
				result = _groupName;
				result += " rights are set: ";
				result += _accessRight.ToString();
			}

			return result;
		}
	}
}
