/*
 * Wraps a task kind and a disabled flag as a list item whose text comes from
 * Common.KindofTaskToString; equality and hashing use only the kind, so two items that differ just
 * in Disabled compare equal.
 */
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskEditor
{
	internal class CBTypeItem
	{
		private KindOfTask _type;
		private bool _bDisabled;

		public CBTypeItem(KindOfTask type)
		{
			_type = type;
			_bDisabled = false;
		}
 
		public CBTypeItem(KindOfTask type, bool bDisabled)
		{
			_type = type;
			_bDisabled = bDisabled;
		}

		public KindOfTask Type
		{
			get{ return _type;}
		}
		
		public bool Disabled
		{
			get{ return _bDisabled;}
		}

		#region Overrides

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			// Requires the exact same runtime type, so an instance of a derived class never equals
			// a base instance.
			if (!obj.GetType().Equals(GetType()))
				return false;
			return ((CBTypeItem)obj).Type == _type;
		}
 
		public override int GetHashCode()
		{
			return (int)_type;
		}
 
		public override string ToString()
		{
			return Common.KindofTaskToString(_type);
		}

		#endregion
	}
}
