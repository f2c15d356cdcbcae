/*
 * Holds one group's operable flag for a hotkey as a persistable object: a group name, a numeric id
 * and a boolean, each stored under its own serialization key and duplicated by link reference. A
 * new instance has an empty name, id -1 and not operable. The three-argument constructor sets all
 * three at once and, unlike the GroupName setter, also stores a null name.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem.AccessRight
{
	[TypeGuid("{AFDE2F51-2A57-4A62-91B1-144A99B167C9}")]
	[StorageVersion("3.5.5.0")]
	public class VisuAccessRightInHotkey : GenericObject2, IVisuAccessRightInHotkey
	{
		[DefaultSerialization("GroupName")]
		[DefaultDuplication(DuplicationMethod.LinkReference)]
		[StorageVersion("3.5.5.0")]
		private string _groupName = string.Empty;

		[DefaultSerialization("GroupId")]
		[DefaultDuplication(DuplicationMethod.LinkReference)]
		[StorageVersion("3.5.5.0")]
		private int _groupId = -1;

		[DefaultSerialization("OperableAccess")]
		[DefaultDuplication(DuplicationMethod.LinkReference)]
		[StorageVersion("3.5.5.0")]
		private bool _bOperable = false;

		public VisuAccessRightInHotkey()
		{
		}

		public VisuAccessRightInHotkey(string stGroupName, int iId, bool bAccessRight)
		{
			_groupName = stGroupName;
			_groupId = iId;
			_bOperable = bAccessRight;
		}
		public string GroupName
		{
			get
			{
				return _groupName;
			}
			set
			{
				// A null value is ignored and the previous name kept, so this setter never stores
				// null.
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

		public bool IsOperable
		{
			get
			{
				return _bOperable;
			}
			set
			{
				 _bOperable = value;
			}
		}

		public override string ToString()
		{
			string result = string.Empty;
			// An empty name stands for the default entry; otherwise, for example, name "Operators"
			// with the flag true gives "Operators is operable: True".
			if(_groupName == string.Empty)
				result = "Defaultsettings";
			else
			{
				result = _groupName;
				result += " is operable: ";
				result += _bOperable.ToString();
			}

			return result;
		}
	}
}
